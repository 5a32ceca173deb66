/*
 * End-to-end tests of the reservation pull job. Each test starts a ChannelListener, which answers
 * requests with canned replies keyed by path or SOAP action and records every request. It then
 * seeds a hotel whose channel URLs point at that listener and runs GetAndExportIdsReservations
 * under the hotel's own service identifier. Finally it asserts on the recorded requests (what
 * reached the PMS and what went back to the channel) and on the rows the job wrote. The listener
 * must exist before the seed so that its BaseUrl can be stored in the rows. Replies must be
 * registered before each run; tests that run twice change the replies in between.
 */
using System;
using System.Linq;
using DataObjects;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using WebBusiness;
using WebBusiness.Data;
using WebBusiness.Objects;
using Xunit;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// GetAndExportIdsReservations pulls an Expedia hotel's pending bookings (2015 BR
    /// messages), loads them into the hotel's PMS (the SOAP PMS's ManageReservations, or the cloud
    /// PMS's Booking) and confirms them back (BC).
    /// </summary>
    public class ReservationJobTests
    {
        /// <summary>
        /// Reservation code returned in the canned PMS reply. The tests expect it to come back as
        /// the channel's confirmNumber and to be stored in rese_cdnh.
        /// </summary>
        const string PmsCode = "PMS-4711";
        /// <summary>
        /// Fixed run time handed to the job. Tests that run the job twice pass Now.AddHours(1) the
        /// second time, so each run has its own time.
        /// </summary>
        static readonly DateTime Now = new DateTime(2026, 3, 1, 12, 0, 0);

        /// <summary>The channel's pending booking (Expedia BR 2014/01) of the given type.</summary>
        static string BookingRetrieval(string bookingId, string type)
        {
            // The booking has one room stay of two nights at 100.00 each, and its Total of 200.00
            // equals their sum, so the total check passes unless a test edits it. roomTypeID RT1
            // and ratePlanID RP1 match the mapping SeededHotel writes, which the tests expect to
            // become DBL/BAR in the PMS call. The type argument switches the same booking between
            // a new reservation and a cancellation.
            return @"<?xml version=""1.0"" encoding=""UTF-8""?>
<BookingRetrievalRS xmlns=""http://www.expediaconnect.com/EQC/BR/2014/01"">
  <Bookings>
    <Booking id=""" + bookingId + @""" type=""" + type + @""" createDateTime=""2026-03-01T10:00:00Z"" source=""Expedia"">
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

        /// <summary>The SOAP PMS's ManageReservations reply carrying the given result lists.</summary>
        static string ManageReservationsReply(string results)
        {
            // StatusCode 0 is followed directly by the caller's fragment inside
            // ManageReservationsResult. The fragment can be Booked, a cancellation list, an error
            // list, or a concatenation of these when one reply must answer both a load and a
            // cancellation.
            return @"<?xml version=""1.0"" encoding=""utf-8""?>
<soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"">
  <soap:Body>
    <ManageReservationsResponse xmlns=""http://www.AlmeVo.com/"">
      <ManageReservationsResult>
        <StatusCode>0</StatusCode>" + results + @"
      </ManageReservationsResult>
    </ManageReservationsResponse>
  </soap:Body>
</soap:Envelope>";
        }

        /// <summary>
        /// One booked reservation with Order 1 that carries PmsCode. A const can concatenate
        /// PmsCode because both operands are compile-time constants. The modification test rewrites
        /// the code inside this fragment with string.Replace.
        /// </summary>
        const string Booked = @"
        <IndividualReservations>
          <ResponseIndividualReservation>
            <Order>1</Order>
            <RoomReservation>
              <ReservationCode>" + PmsCode + @"</ReservationCode>
              <CheckIn>2026-04-10T00:00:00</CheckIn>
              <CheckOut>2026-04-12T00:00:00</CheckOut>
            </RoomReservation>
          </ResponseIndividualReservation>
        </IndividualReservations>";

        /// <summary>
        /// Success reply to the confirmation call. A test that leaves it unregistered sees the
        /// confirmation recorded as failed.
        /// </summary>
        const string BookingConfirmed = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<BookingConfirmRS xmlns=""http://www.expediaconnect.com/EQC/BC/2007/08""><Success/></BookingConfirmRS>";

        /// <summary>
        /// Binds :id to the bytes of the channel link's Guid and returns the single column as an
        /// array, so Assert.Equal compares whole sequences. The callers' queries join several
        /// fields with '|' so that one row compares as one string, e.g. PMS-4711|DBL|0|0.
        /// </summary>
        static object[] Rows(string sql, SeededHotel hotel)
        {
            return Echn.Column(sql, ParameterCollection.Set("id", hotel.ChannelId.ToByteArray())).ToArray();
        }

        [Fact]
        public void ExpediaBookingIsLoadedIntoThePmsConfirmedToTheChannelAndLogged()
        {
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Expedia(listener.BaseUrl))
            {
                // The hotel code is part of the booking id, so bookings from different tests
                // sharing one database never collide.
                string bookingId = "EXP-" + hotel.Code;
                listener.Replies["GetPullReservations"] = BookingRetrieval(bookingId, "HotelReservation");
                listener.Replies["ManageReservations"] = ManageReservationsReply(Booked);
                listener.Replies["ConfirmNewReservationsPull"] = BookingConfirmed;

                // A single run pulls the booking, loads it into the PMS and sends the confirmation
                // back.
                Echn.Create(listener.BaseUrl).GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                var requests = listener.Requests.ToArray();
                // The pull request must name the hotel by its channel-side code
                // (ChannelHotelCode), not by the internal hotel code.
                Assert.Contains(requests, r => r.Path.EndsWith("GetPullReservations") && r.Body.Contains("<Hotel id=\"" + hotel.ChannelHotelCode + "\""));
                // Assert.Single both returns the PMS request and proves the booking was loaded
                // exactly once.
                string pms = Assert.Single(requests, r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations").Body;
                Assert.Contains("<IndividualReservationList>", pms);
                Assert.Contains("<ExternalReservationCode>" + bookingId + "</ExternalReservationCode>", pms);
                // DBL and BAR appear only in the seeded mapping of RT1/RP1, so these two asserts
                // check that the channel codes were translated.
                Assert.Contains("<RoomType>DBL</RoomType>", pms);
                Assert.Contains("<PriceRateCode>BAR</PriceRateCode>", pms);
                Assert.Contains("<CheckIn>2026-04-10", pms);
                // The confirmation must carry the channel's booking id and type together with the
                // code the PMS returned.
                string confirm = Assert.Single(requests, r => r.Path.EndsWith("ConfirmNewReservationsPull")).Body;
                Assert.Contains("bookingID=\"" + bookingId + "\"", confirm);
                Assert.Contains("bookingType=\"HotelReservation\"", confirm);
                Assert.Contains("confirmNumber=\"" + PmsCode + "\"", confirm);

                // twnh_erch holds the booking under its channel id.
                Assert.Equal(new object[] { bookingId }, Rows("select rese_cids from twnh_erch where echh_id = :id", hotel));
                // Expected row, traced: PMS code PMS-4711, mapped room type DBL, eres_errc 0 and
                // echn_notc 0, giving PMS-4711|DBL|0|0.
                Assert.Equal(new object[] { PmsCode + "|DBL|0|0" }, Rows("select rese_cdnh || '|' || roty_nhcd || '|' || eres_errc || '|' || echn_notc from twnh_eres where echh_id = :id", hotel));
            }
        }

        [Fact]
        public void ForACloudPmsHotelTheBookingGoesToTheCloudBookingService()
        {
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Expedia(listener.BaseUrl, EHotelType.AlmeVoCloudPMS))
            {
                string bookingId = "EXP-" + hotel.Code;
                listener.Replies["GetPullReservations"] = BookingRetrieval(bookingId, "HotelReservation");
                // The cloud reply is keyed by its SOAP action. Its HotelReservationID value CLD-77
                // is what the tests expect as the confirmation number and as rese_cdnh.
                listener.Replies["https://AlmeVo/Web/Services/Booking"] = @"<?xml version=""1.0"" encoding=""utf-8""?>
<soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/""><soap:Body>
  <OTA_HotelResNotifRS xmlns=""https://AlmeVo/Web/Services/"">
    <Success xmlns=""http://www.opentravel.org/OTA/2003/05""/>
    <HotelReservations xmlns=""http://www.opentravel.org/OTA/2003/05""><HotelReservation><ResGlobalInfo><HotelReservationIDs>
      <HotelReservationID ResID_Type=""10"" ResID_Value=""CLD-77"" ResID=""77""/>
    </HotelReservationIDs></ResGlobalInfo></HotelReservation></HotelReservations>
  </OTA_HotelResNotifRS>
</soap:Body></soap:Envelope>";
                listener.Replies["ConfirmNewReservationsPull"] = BookingConfirmed;

                Echn.Create(listener.BaseUrl).GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                var requests = listener.Requests.ToArray();
                var cloud = Assert.Single(requests, r => r.SoapAction == "https://AlmeVo/Web/Services/Booking");
                // The call goes to the group's CloudEndPoint, which the seed sets to BaseUrl plus
                // "cloud".
                Assert.EndsWith("/cloud", cloud.Path);
                // The seed sets the group's CloudUser to "cu" plus the unique part, and Code is
                // "H" plus that same part. Substring(1) therefore rebuilds the user: code
                // HAB12CD34 gives cuAB12CD34.
                Assert.Contains("<Username>cu" + hotel.Code.Substring(1) + "</Username>", cloud.Body);
                Assert.Contains(bookingId, cloud.Body);
                Assert.Contains("RoomTypeCode=\"DBL\"", cloud.Body);
                // A cloud-PMS hotel must not also be sent to the SOAP PMS.
                Assert.DoesNotContain(requests, r => r.SoapAction.EndsWith("ManageReservations"));
                Assert.Contains("confirmNumber=\"CLD-77\"", Assert.Single(requests, r => r.Path.EndsWith("ConfirmNewReservationsPull")).Body);
                // The stored PMS code is the cloud service's CLD-77, with error code 0.
                Assert.Equal(new object[] { "CLD-77|0" }, Rows("select rese_cdnh || '|' || eres_errc from twnh_eres where echh_id = :id", hotel));
            }
        }

        [Fact]
        public void ACancellationOfALoadedBookingCancelsItsPmsReservation()
        {
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Expedia(listener.BaseUrl))
            {
                string bookingId = "EXP-" + hotel.Code;
                listener.Replies["GetPullReservations"] = BookingRetrieval(bookingId, "HotelReservation");
                listener.Replies["ManageReservations"] = ManageReservationsReply(Booked);
                listener.Replies["ConfirmNewReservationsPull"] = BookingConfirmed;
                // The same job object serves both runs, so anything it keeps between runs is part
                // of what the test covers.
                var echn = Echn.Create(listener.BaseUrl);
                echn.GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                // The second pull returns the same booking id with type HotelCancellation. The PMS
                // reply now holds only a cancellation result.
                listener.Replies["GetPullReservations"] = BookingRetrieval(bookingId, "HotelCancellation");
                listener.Replies["ManageReservations"] = ManageReservationsReply(@"
        <IndividualCancelations><ResponseBaseCancelation/></IndividualCancelations>");
                // Runs one hour later than the first run.
                echn.GetAndExportIdsReservations(Now.AddHours(1), hotel.ServiceIdentifier);

                var requests = listener.Requests.ToArray();
                // ElementAt(1) is the second ManageReservations body, the one sent during the
                // second run; the first was the original load.
                string cancel = requests.Where(r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations").Select(r => r.Body).ElementAt(1);
                Assert.Contains("<IndividualCancelationList>", cancel);
                // The cancellation must name the PMS code stored by the first run, because the
                // channel's cancellation never carries it.
                Assert.Contains("<ReservationCode>" + PmsCode + "</ReservationCode>", cancel);
                Assert.DoesNotContain("<IndividualReservationList>", cancel);
                // Likewise, the second confirmation is the one that answers the cancellation.
                string confirm = requests.Where(r => r.Path.EndsWith("ConfirmNewReservationsPull")).Select(r => r.Body).ElementAt(1);
                Assert.Contains("bookingID=\"" + bookingId + "\" bookingType=\"HotelCancellation\"", confirm);
                // Two log rows ordered by date_upda and then rese_type: the New row from the first
                // run and the Cancelled row from the second, both with error code 0.
                Assert.Equal(new object[] { (int)EReseType.New + "|0", (int)EReseType.Cancelled + "|0" },
                    Rows("select rese_type || '|' || eres_errc from twnh_eres where echh_id = :id order by date_upda, rese_type", hotel));
            }
        }

        [Fact]
        public void ABookingResentAfterAFailedConfirmationIsConfirmedWithoutBookingItAgain()
        {
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Expedia(listener.BaseUrl))
            {
                string bookingId = "EXP-" + hotel.Code;
                // No ConfirmNewReservationsPull reply is registered for this first run, so the
                // confirmation step does not get its Success answer.
                listener.Replies["GetPullReservations"] = BookingRetrieval(bookingId, "HotelReservation");
                listener.Replies["ManageReservations"] = ManageReservationsReply(Booked);
                var echn = Echn.Create(listener.BaseUrl);
                echn.GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);
                // Appending '' turns echn_notc into text, so it compares against the enum value's
                // ToString(). The test requires ExportNHReseCodeToIdsFailed to be recorded after
                // the booking was loaded.
                Assert.Equal(new object[] { ((int)ExternalChannel.Data.ChannelReservationInformation.EError.ExportNHReseCodeToIdsFailed).ToString() },
                    Rows("select echn_notc || '' from twnh_eres where echh_id = :id", hotel));

                // The confirmation reply is registered only now. The second run receives the same
                // booking again.
                listener.Replies["ConfirmNewReservationsPull"] = BookingConfirmed;
                echn.GetAndExportIdsReservations(Now.AddHours(1), hotel.ServiceIdentifier);

                var requests = listener.Requests.ToArray();
                // Counted over both runs: a single ManageReservations call means the resent
                // booking was not loaded a second time.
                Assert.Single(requests, r => r.SoapAction.EndsWith("ManageReservations"));
                // The last confirmation still carries PmsCode. That value was returned only by the
                // first run's PMS call.
                Assert.Contains("confirmNumber=\"" + PmsCode + "\"", requests.Where(r => r.Path.EndsWith("ConfirmNewReservationsPull")).Last().Body);
            }
        }

        [Fact]
        public void ABookingThePmsRejectsIsLoggedWithItsErrorAndNotConfirmed()
        {
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Expedia(listener.BaseUrl))
            {
                listener.Replies["GetPullReservations"] = BookingRetrieval("EXP-" + hotel.Code, "HotelReservation");
                // Error list with Order 1, error code 301 and a message, in place of a booked
                // reservation.
                listener.Replies["ManageReservations"] = ManageReservationsReply(@"
        <IndividualReservationsError>
          <ResponseReservationError><Order>1</Order><Error>Room type closed</Error><ErrorCode>301</ErrorCode></ResponseReservationError>
        </IndividualReservationsError>");
                listener.Replies["ConfirmNewReservationsPull"] = BookingConfirmed;

                Echn.Create(listener.BaseUrl).GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                // A rejected booking produces no confirmation to the channel.
                Assert.DoesNotContain(listener.Requests, r => r.Path.EndsWith("ConfirmNewReservationsPull"));
                // Traced: WSMakeFailed, then eres_errd built as "301 - Room type closed" (code, "
                // - ", message), then rese_stat Disable. The rese_cdnh is null filter selects the
                // row that received no PMS code.
                Assert.Equal(new object[] { (int)ExternalChannel.Data.ChannelReservationInformation.EError.WSMakeFailed + "|301 - Room type closed|" + (int)ExternalChannel.Data.ChannelReservationInformation.EReseState.Disable },
                    Rows("select eres_errc || '|' || eres_errd || '|' || rese_stat from twnh_eres where echh_id = :id and rese_cdnh is null", hotel));
            }
        }

        [Fact]
        public void ABookingWhoseTotalIsACentAboveItsNightlyRatesPassesTheTotalCheckAndIsConfirmed()
        {
            // Built with Create rather than Expedia so that the same lambda can also set
            // ActionWhenChannelReservationTotalPriceError to NotifyError.
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Create(EChannelType.Expedia, EHotelType.AlmeVoPMS, listener.BaseUrl + "cloud",
                channel => { channel.ReservationPull = true; channel.ActionWhenChannelReservationTotalPriceError = EActionWhenTotalPriceError.NotifyError; },
                EUrlType.GetPullReservations, listener.BaseUrl + "GetPullReservations", EUrlType.ConfirmNewReservationsPull, listener.BaseUrl + "ConfirmNewReservationsPull"))
            {
                // The total becomes 200.01 while the two nightly rates still sum to 200.00. The
                // asserts below require this one-cent gap to pass the check, so the booking is
                // loaded and confirmed.
                listener.Replies["GetPullReservations"] = BookingRetrieval("EXP-" + hotel.Code, "HotelReservation").Replace("amountAfterTaxes=\"200.00\"", "amountAfterTaxes=\"200.01\"");
                listener.Replies["ManageReservations"] = ManageReservationsReply(Booked);
                listener.Replies["ConfirmNewReservationsPull"] = BookingConfirmed;

                Echn.Create(listener.BaseUrl).GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                Assert.Single(listener.Requests, r => r.Path.EndsWith("ConfirmNewReservationsPull"));
                Assert.Equal(new object[] { PmsCode + "|0" }, Rows("select rese_cdnh || '|' || eres_errc from twnh_eres where echh_id = :id", hotel));
            }
        }

        [Fact]
        public void AnErrorTheChannelAnswersIsRecordedAsACommunicationErrorOfTheHotel()
        {
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Expedia(listener.BaseUrl))
            {
                // The pull answer carries only an Error element with code 1001 and a message.
                listener.Replies["GetPullReservations"] = @"<BookingRetrievalRS xmlns=""http://www.expediaconnect.com/EQC/BR/2014/01""><Error code=""1001"">Authentication error</Error></BookingRetrievalRS>";

                Echn.Create(listener.BaseUrl).GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                // Nothing reaches the PMS when the pull fails.
                Assert.DoesNotContain(listener.Requests, r => r.SoapAction.EndsWith("ManageReservations"));
                // Exactly one communication error row is expected for the link. Its text must
                // start with "2102 " and keep the channel's message.
                string error = Assert.Single(Rows("select coer_info from twnh_coer where echh_id = :id", hotel)).ToString();
                Assert.StartsWith("2102 ", error);
                Assert.Contains("Authentication error", error);
            }
        }

        /// <summary>A Booking reservation (OTA 2003/05) of RT1/RP1 from 2026-04-10 at 100 a night; without nights, the cancellation of one.</summary>
        static string BookingReservation(string element, string id, int nights)
        {
            // One RoomRate per night: night n starts on day 10 + n of the month, at 10000 with two
            // decimal places (100.00). Two nights give 20000 for the stay and global totals. With
            // nights 0, the room stays, guests and global total are all left out, leaving only the
            // reservation id, which is the shape of a cancellation.
            string rates = string.Concat(Enumerable.Range(0, nights).Select(n => "<RoomRate EffectiveDate=\"2026-04-" + (10 + n) + "\" RatePlanCode=\"RP1\"><Rates><Rate><Total AmountAfterTax=\"10000\" DecimalPlaces=\"2\" CurrencyCode=\"EUR\"/></Rate></Rates></RoomRate>"));
            string total = "<Total AmountAfterTax=\"" + 10000 * nights + "\" DecimalPlaces=\"2\" CurrencyCode=\"EUR\"/>";
            return "<" + element + ">" + (nights == 0 ? "" : "<RoomStays><RoomStay><RoomTypes><RoomType RoomTypeCode=\"RT1\"/></RoomTypes><RoomRates>" + rates + "</RoomRates>"
                + "<GuestCounts><GuestCount AgeQualifyingCode=\"10\" Count=\"2\"/></GuestCounts>" + total + "</RoomStay></RoomStays>"
                + "<ResGuests><ResGuest><Profiles><ProfileInfo><Profile><Customer><PersonName><GivenName>Ana</GivenName><Surname>Lopez</Surname></PersonName></Customer></Profile></ProfileInfo></Profiles></ResGuest></ResGuests>")
                + "<ResGlobalInfo>" + (nights == 0 ? "" : total) + "<HotelReservationIDs><HotelReservationID ResID_Value=\"" + id + "\"/></HotelReservationIDs></ResGlobalInfo></" + element + ">";
        }

        [Fact]
        public void BookingsModificationQueueIsReadLoadedIntoThePmsAndAcknowledged()
        {
            // Four URLs: one pull and one acknowledgement for each of the new queue and the
            // modification queue.
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Create(EChannelType.Booking, EHotelType.AlmeVoPMS, listener.BaseUrl + "cloud", channel => channel.ReservationPull = true,
                EUrlType.GetPullReservations, listener.BaseUrl + "booking-new", EUrlType.ConfirmNewReservationsPull, listener.BaseUrl + "booking-new-ack",
                EUrlType.GetPullModifyReservation, listener.BaseUrl + "booking-modify", EUrlType.ConfirmModifyReservationsPull, listener.BaseUrl + "booking-modify-ack"))
            {
                // Two bookings: one to be modified and one to be cancelled.
                string modified = "BKG-M-" + hotel.Code, cancelled = "BKG-C-" + hotel.Code;
                const string Ota = " xmlns=\"http://www.opentravel.org/OTA/2003/05\"";
                // The new queue returns both bookings as two-night reservations.
                listener.Replies["booking-new"] = "<OTA_HotelResNotifRQ" + Ota + "><HotelReservations>" + BookingReservation("HotelReservation", modified, 2) + BookingReservation("HotelReservation", cancelled, 2) + "</HotelReservations></OTA_HotelResNotifRQ>";
                listener.Replies["booking-new-ack"] = "<OTA_HotelResNotifRS" + Ota + "><Success/></OTA_HotelResNotifRS>";
                // The modification queue extends the first booking to three nights. With 0 nights,
                // the second booking arrives only by id, as a cancellation.
                listener.Replies["booking-modify"] = "<OTA_HotelResModifyNotifRQ" + Ota + "><HotelResModifies>" + BookingReservation("HotelResModify", modified, 3) + BookingReservation("HotelResModify", cancelled, 0) + "</HotelResModifies></OTA_HotelResModifyNotifRQ>";
                listener.Replies["booking-modify-ack"] = "<OTA_HotelResModifyNotifRS" + Ota + "><Success/></OTA_HotelResModifyNotifRS>";
                // One PMS reply must answer both the loads and the cancellation. The booked code
                // becomes 4711/2026, and a cancellation result is appended.
                listener.Replies["ManageReservations"] = ManageReservationsReply(Booked.Replace(PmsCode, "4711/2026") + "<IndividualCancelations><ResponseBaseCancelation/></IndividualCancelations>");

                Echn.Create(listener.BaseUrl).GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                // the modification goes to the PMS on the reservation it loaded, and is acknowledged
                string modify = Assert.Single(listener.Requests, r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations" && r.Body.Contains("<ReseCode>4711</ReseCode>")).Body;
                Assert.Contains("<ExternalReservationCode>" + modified + "</ExternalReservationCode>", modify);
                // The third night moves checkout one day later than the two-night load.
                Assert.Contains("<CheckOut>2026-04-13", modify);
                // the cancellation cancels the PMS reservation it loaded, and is acknowledged too
                Assert.Contains("<ReservationCode>4711/2026</ReservationCode>", Assert.Single(listener.Requests, r => r.Body.Contains("<IndividualCancelationList>")).Body);
                // Each acknowledgement body is parsed so that its root name and reservation ids
                // can be checked.
                var acks = listener.Requests.Where(r => r.Path.EndsWith("booking-modify-ack")).Select(r => System.Xml.Linq.XElement.Parse(r.Body)).ToArray();
                Assert.All(acks, ack => Assert.Equal("OTA_HotelResModifyNotifRS", ack.Name.LocalName));
                // Each acknowledgement lists the channel id followed by the PMS code without its
                // slash: 4711/2026 becomes 47112026.
                Assert.Equal(new[] { modified + " 47112026", cancelled + " 47112026" },
                    acks.Select(ack => string.Join(" ", ack.Descendants(ack.Name.Namespace + "HotelReservationID").Select(e => e.Attribute("ResID_Value").Value))));
                // Expected order, sorted by rese_type and then rese_cids: both New rows (the
                // cancelled id sorts before the modified one), then the Modified row, then the
                // Cancelled row. Every row has error code 0.
                Assert.Equal(new object[] { cancelled + "|" + (int)EReseType.New + "|0", modified + "|" + (int)EReseType.New + "|0", modified + "|" + (int)EReseType.Modified + "|0", cancelled + "|" + (int)EReseType.Cancelled + "|0" },
                    Rows("select rese_cids || '|' || rese_type || '|' || eres_errc from twnh_eres where echh_id = :id order by rese_type, rese_cids", hotel));
            }
        }

        [Fact]
        public void ABookingServiceThatNoRoomStayNamesGoesToThePmsOnce()
        {
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Create(EChannelType.Booking, EHotelType.AlmeVoPMS, listener.BaseUrl + "cloud", channel => channel.ReservationPull = true,
                EUrlType.GetPullReservations, listener.BaseUrl + "booking-new", EUrlType.ConfirmNewReservationsPull, listener.BaseUrl + "booking-new-ack"))
            {
                const string Ota = " xmlns=\"http://www.opentravel.org/OTA/2003/05\"";
                // two nights at 100 and a parking of 30 that the room stay does not name: 230 in all
                string reservation = BookingReservation("HotelReservation", "BKG-S-" + hotel.Code, 2)
                    .Replace("</RoomStays>", "</RoomStays><Services><Service ServiceInventoryCode=\"PARK\" ServiceRPH=\"1\"><ServiceDetails><Fees><Fee Amount=\"30\"/></Fees></ServiceDetails></Service></Services>")
                    .Replace("<ResGlobalInfo><Total AmountAfterTax=\"20000\"", "<ResGlobalInfo><Total AmountAfterTax=\"23000\"");
                // Only the new queue and its acknowledgement are configured for this hotel.
                listener.Replies["booking-new"] = "<OTA_HotelResNotifRQ" + Ota + "><HotelReservations>" + reservation + "</HotelReservations></OTA_HotelResNotifRQ>";
                listener.Replies["booking-new-ack"] = "<OTA_HotelResNotifRS" + Ota + "><Success/></OTA_HotelResNotifRS>";
                listener.Replies["ManageReservations"] = ManageReservationsReply(Booked);

                Echn.Create(listener.BaseUrl).GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                // Assert.Single checks that one PMS call carries the whole reservation.
                string pms = Assert.Single(listener.Requests, r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations").Body;
                // Exactly one AdditionalService with FixedPrice 30 is expected: the service is
                // sent once, not once for each night or room stay.
                Assert.Equal(new[] { "30" }, System.Xml.Linq.XElement.Parse(pms).Descendants().Where(e => e.Name.LocalName == "AdditionalService")
                    .Select(e => e.Elements().Single(p => p.Name.LocalName == "FixedPrice").Value));
            }
        }

        /// <summary>A SynXis room stay of one RT1/RP1 room from 2026-04-10 for the given nightly prices, and its total.</summary>
        static string SynXisRoomStay(params string[] nights)
        {
            // ExpireDate is the last night, not the departure day: two nights give day 11 and one
            // night gives day 10.
            string last = "2026-04-" + (9 + nights.Length);
            // Each night is a Rate whose EffectiveDate and ExpireDate are the same day, 10 + n.
            // The room stay Total is the sum of the prices, parsed and formatted with the
            // invariant culture so that '.' stays the decimal separator on any machine. "100.00"
            // and "100.00" give "200.00".
            return "<RoomStay><RoomTypes><RoomType RoomTypeCode=\"RT1\" NumberOfUnits=\"1\"><RoomDescription Name=\"Double\"/></RoomType></RoomTypes>"
                + "<RoomRates><RoomRate RoomTypeCode=\"RT1\" RatePlanCode=\"RP1\" NumberOfUnits=\"1\" EffectiveDate=\"2026-04-10\" ExpireDate=\"" + last + "\"><Rates>"
                + string.Concat(nights.Select((price, n) => "<Rate EffectiveDate=\"2026-04-" + (10 + n) + "\" ExpireDate=\"2026-04-" + (10 + n) + "\"><Total AmountAfterTax=\"" + price + "\" DecimalPlaces=\"2\" CurrencyCode=\"EUR\"/></Rate>"))
                + "</Rates></RoomRate></RoomRates><GuestCounts><GuestCount AgeQualifyingCode=\"10\" Count=\"2\"/></GuestCounts>"
                + "<Total AmountAfterTax=\"" + nights.Sum(price => decimal.Parse(price, System.Globalization.CultureInfo.InvariantCulture)).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "\" DecimalPlaces=\"2\" CurrencyCode=\"EUR\"/></RoomStay>";
        }

        [Fact]
        public void EachSynXisRoomStayIsCheckedAgainstItsOwnTotal()
        {
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Create(EChannelType.SynXis, EHotelType.AlmeVoPMS, listener.BaseUrl + "cloud", channel => channel.ReservationPull = true,
                EUrlType.GetPullReservations, listener.BaseUrl + "synxis-get", EUrlType.ConfirmNewReservationsPull, listener.BaseUrl + "synxis-ack"))
            {
                // two rooms whose nights add up to their own room stay totals: 100 + 100 = 200 and 80 = 80
                listener.Replies["synxis-get"] = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><OTA_HotelGetMsgRS xmlns=\"http://www.opentravel.org/OTA/2003/05\">"
                    + "<Messages><Message><MessageContent><OTA_HotelResNotifRQ><HotelReservations><HotelReservation CreateDateTime=\"2026-03-01T10:00:00\">"
                    + "<UniqueID Type=\"14\" ID=\"SYN-" + hotel.Code + "\" ID_Context=\"CrsConfirmNumber\"/><RoomStays>" + SynXisRoomStay("100.00", "100.00") + SynXisRoomStay("80.00") + "</RoomStays>"
                    + "<ResGuests><ResGuest PrimaryIndicator=\"true\"><Profiles><ProfileInfo><Profile ProfileType=\"1\"><Customer><PersonName><GivenName>Ana</GivenName><Surname>Lopez</Surname></PersonName></Customer></Profile></ProfileInfo></Profiles></ResGuest></ResGuests>"
                    + "<ResGlobalInfo><Total AmountAfterTax=\"280.00\" DecimalPlaces=\"2\" CurrencyCode=\"EUR\"/></ResGlobalInfo>"
                    + "</HotelReservation></HotelReservations></OTA_HotelResNotifRQ></MessageContent></Message></Messages></OTA_HotelGetMsgRS></soap:Body></soap:Envelope>";
                listener.Replies["synxis-ack"] = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><OTA_HotelResNotifRS xmlns=\"http://www.opentravel.org/OTA/2003/05\"><Success/></OTA_HotelResNotifRS></soap:Body></soap:Envelope>";
                listener.Replies["ManageReservations"] = ManageReservationsReply(Booked);

                Echn.Create(listener.BaseUrl).GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                string pms = Assert.Single(listener.Requests, r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations").Body;
                // One DailyPrices list per room stay is expected, each holding only its own
                // nights: "100.00 100.00" and then "80.00".
                Assert.Equal(new[] { "100.00 100.00", "80.00" }, System.Xml.Linq.XElement.Parse(pms).Descendants().Where(e => e.Name.LocalName == "DailyPrices")
                    .Select(e => string.Join(" ", e.Descendants().Where(p => p.Name.LocalName == "PriceDay").Select(p => p.Value))));
            }
        }

        /// <summary>The SynXis pull's reply: one booking of the given room stays and reservation total, for the hotel.</summary>
        static string SynXisBooking(SeededHotel hotel, string roomStays, string total)
        {
            // Same envelope as the inline one in the previous test. The room stays and the
            // reservation total come in as arguments, so callers can vary them. The booking id is
            // SYN- plus the hotel code.
            return "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><OTA_HotelGetMsgRS xmlns=\"http://www.opentravel.org/OTA/2003/05\">"
                + "<Messages><Message><MessageContent><OTA_HotelResNotifRQ><HotelReservations><HotelReservation CreateDateTime=\"2026-03-01T10:00:00\">"
                + "<UniqueID Type=\"14\" ID=\"SYN-" + hotel.Code + "\" ID_Context=\"CrsConfirmNumber\"/><RoomStays>" + roomStays + "</RoomStays>"
                + "<ResGuests><ResGuest PrimaryIndicator=\"true\"><Profiles><ProfileInfo><Profile ProfileType=\"1\"><Customer><PersonName><GivenName>Ana</GivenName><Surname>Lopez</Surname></PersonName></Customer></Profile></ProfileInfo></Profiles></ResGuest></ResGuests>"
                + "<ResGlobalInfo><Total AmountAfterTax=\"" + total + "\" DecimalPlaces=\"2\" CurrencyCode=\"EUR\"/></ResGlobalInfo>"
                + "</HotelReservation></HotelReservations></OTA_HotelResNotifRQ></MessageContent></Message></Messages></OTA_HotelGetMsgRS></soap:Body></soap:Envelope>";
        }

        [Fact]
        public void ASynXisRateGivenBeforeTaxIsPricedAfterTaxByItsRoomStayTotals()
        {
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Create(EChannelType.SynXis, EHotelType.AlmeVoPMS, listener.BaseUrl + "cloud", channel => channel.ReservationPull = true,
                EUrlType.GetPullReservations, listener.BaseUrl + "synxis-get", EUrlType.ConfirmNewReservationsPull, listener.BaseUrl + "synxis-ack"))
            {
                // nights of 100 before tax in a room stay of 200 before and 220 after tax: 110 a night after tax
                string roomStay = SynXisRoomStay("100.00", "100.00").Replace("<Total AmountAfterTax=\"100.00\"", "<Total AmountBeforeTax=\"100.00\"")
                    .Replace("<Total AmountAfterTax=\"200.00\"", "<Total AmountBeforeTax=\"200.00\" AmountAfterTax=\"220.00\"");
                listener.Replies["synxis-get"] = SynXisBooking(hotel, roomStay, "220.00");
                listener.Replies["synxis-ack"] = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><OTA_HotelResNotifRS xmlns=\"http://www.opentravel.org/OTA/2003/05\"><Success/></OTA_HotelResNotifRS></soap:Body></soap:Envelope>";
                listener.Replies["ManageReservations"] = ManageReservationsReply(Booked);

                Echn.Create(listener.BaseUrl).GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                string pms = Assert.Single(listener.Requests, r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations").Body;
                // Both nights must reach the PMS at the after-tax figure.
                Assert.Equal(new[] { "110.00", "110.00" }, System.Xml.Linq.XElement.Parse(pms).Descendants().Where(e => e.Name.LocalName == "PriceDay").Select(e => e.Value));
            }
        }

        [Fact]
        public void TheResultsMailOfASynXisBookingOfTwoRoomsGivesTheWholeGroupTotal()
        {
            // A mail folder unique to this run under the temp path. The finally block deletes it.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "echn-mail-" + Guid.NewGuid().ToString("N"));
            // Free local port for the SMTP catcher started next.
            int port = LocalServers.FreePort();
            // Starts Python's aiosmtpd with its Mailbox handler, which stores each received
            // message as a file under the folder, listening on the chosen port. The finally block
            // kills the process and waits for it to exit even if the test fails.
            var catcher = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("/usr/bin/python3",
                "-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox " + folder) { UseShellExecute = false });
            try
            {
                using (var listener = new ChannelListener())
                using (var hotel = SeededHotel.Create(EChannelType.SynXis, EHotelType.AlmeVoPMS, listener.BaseUrl + "cloud", channel => channel.ReservationPull = true,
                    EUrlType.GetPullReservations, listener.BaseUrl + "synxis-get", EUrlType.ConfirmNewReservationsPull, listener.BaseUrl + "synxis-ack"))
                {
                    // Waits until the catcher is listening, so that mail sent by the run is not
                    // lost.
                    LocalServers.WaitForPort(port);
                    var echn = Echn.Create(listener.BaseUrl);
                    // Points the job's mail sending at the local catcher port and at the
                    // listener's URL. The positional arguments are kept exactly as the call needs
                    // them.
                    echn.SetEmailConfigurations("echn@localhost", "echn", "echn", "127.0.0.1", false, 100, port, 2, 1, listener.BaseUrl,
                        "hotels@example.test", "expedia@example.test", "booking@example.test", "synxis@example.test", "bookassist@example.test",
                        "webbooking@example.test", "egds@example.test", "guestcentric@example.test", "pegasus@example.test", "cubilis@example.test");
                    // Mail processing is started before the run. The finally block stops it with
                    // StopProcessingEmail.
                    NHEmails.EmailProcessor.Instance.ProcessMailQueue();
                    // two rooms, each with the booking's parking of 30: 200 + 30 and 80 + 30, 340 in all
                    listener.Replies["synxis-get"] = SynXisBooking(hotel, SynXisRoomStay("100.00", "100.00").Replace("\"200.00\"", "\"230.00\"")
                        + SynXisRoomStay("40.00", "40.00").Replace("\"80.00\"", "\"110.00\""), "340.00")
                        .Replace("</RoomStays>", "</RoomStays><Services><Service ServiceInventoryCode=\"PARK\" Quantity=\"1\"><Price><Base AmountAfterTax=\"30.00\"/></Price></Service></Services>")
                        .Replace("<ResGlobalInfo>", "<TPA_Extensions><SourceOfBusiness PrimaryCode=\"GDS\" SecondaryCode=\"WEB\" SubSourceCode=\"AGENT-7\"/></TPA_Extensions><ResGlobalInfo><HotelReservationIDs>"
                            + "<HotelReservationID ResID_Value=\"SYN-1\" ResID_SourceContext=\"Synxis\"/><HotelReservationID ResID_Value=\"CRS-1\"/></HotelReservationIDs>");
                    listener.Replies["synxis-ack"] = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><OTA_HotelResNotifRS xmlns=\"http://www.opentravel.org/OTA/2003/05\"><Success/></OTA_HotelResNotifRS></soap:Body></soap:Envelope>";
                    listener.Replies["ManageReservations"] = ManageReservationsReply(Booked);

                    echn.GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                    // Waits for exactly one message file in the Mailbox's "new" folder and
                    // extracts its body.
                    string mail = LocalServers.MailBody(System.IO.File.ReadAllText(Assert.Single(LocalServers.WaitForFiles(System.IO.Path.Combine(folder, "new"), 1))));
                    // The mail must show the whole group total, 340.00, not one room's total, and
                    // must name the sub-source.
                    Assert.Contains("Total price:&nbsp;</b>340.00<", mail);
                    Assert.Contains("AGENT-7", mail);
                }
            }
            finally
            {
                // Cleanup runs whether or not the asserts pass.
                NHEmails.EmailProcessor.Instance.StopProcessingEmail();
                catcher.Kill();
                catcher.WaitForExit();
                // Deletes the mail folder recursively, but only if the catcher created it.
                if (System.IO.Directory.Exists(folder))
                    System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void EachPegasusHotelRetrievesAndAnswersAtItsOwnEndPointOrElseAtTheServiceUrls()
        {
            // Only the first hotel has an ExternalEndPoint. Neither seed stores channel URLs, so
            // the second hotel's requests are expected at the listener paths
            // urlPegasusGetReservations and urlPegasusReservationResponse, which do not appear in
            // the seed rows.
            using (var listener = new ChannelListener())
            using (var own = SeededHotel.Create(EChannelType.Pegasus, EHotelType.AlmeVoPMS, listener.BaseUrl + "cloud", c => { c.ReservationPull = true; c.ExternalEndPoint = listener.BaseUrl + "pegasus-own"; }))
            using (var other = SeededHotel.Create(EChannelType.Pegasus, EHotelType.AlmeVoCloudPMS, listener.BaseUrl + "cloud", c => c.ReservationPull = true))
            {
                // a cancellation without a reservation id: the answer reports it as invalid
                string retrieved = "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body><OTA_ResRetrieveRS xmlns=\"http://www.opentravel.org/OTA/2003/05\">"
                    + "<ReservationsList><HotelReservation ResStatus=\"Cancel\"><ResGlobalInfo/></HotelReservation></ReservationsList></OTA_ResRetrieveRS></SOAP-ENV:Body></SOAP-ENV:Envelope>";
                // The same reply answers the own end point and both shared paths, so each hotel
                // gets a retrieval to report on.
                foreach (string path in new[] { "pegasus-own", "urlPegasusGetReservations", "urlPegasusReservationResponse" })
                    listener.Replies[path] = retrieved;
                var echn = Echn.Create(listener.BaseUrl);

                // two passes, as the service runs them: the hotel with its own end point first
                foreach (var hotel in new[] { own, other, own, other })
                    echn.GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                // each post: the URL it went to, the header's <address> and its action
                var posts = listener.Requests.Where(r => r.Body.Contains("HTNGHeader")).Select(r => new { r.Path, Body = System.Xml.Linq.XElement.Parse(r.Body) }).Select(r =>
                    r.Path.Substring(r.Path.LastIndexOf('/') + 1) + " " + r.Body.Descendants().Single(e => e.Name.LocalName == "address").Value.Substring(listener.BaseUrl.Length)
                    + " " + r.Body.Descendants().Single(e => e.Name.LocalName == "action").Value).ToArray();
                string[] ownPass = { "pegasus-own pegasus-own OTA_ReadRQ", "pegasus-own pegasus-own OTA_NotifReportRQ" };
                // The other hotel reads at urlPegasusGetReservations and reports at
                // urlPegasusReservationResponse, but both of its headers carry the
                // urlPegasusGetReservations address.
                string[] otherPass = { "urlPegasusGetReservations urlPegasusGetReservations OTA_ReadRQ", "urlPegasusReservationResponse urlPegasusGetReservations OTA_NotifReportRQ" };
                // Four passes, in run order: own, other, own, other.
                Assert.Equal(ownPass.Concat(otherPass).Concat(ownPass).Concat(otherPass), posts);
            }
        }

        [Fact]
        public void APegasusConfirmationTheChannelAcknowledgesIsRecordedAsSent()
        {
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Create(EChannelType.Pegasus, EHotelType.AlmeVoPMS, listener.BaseUrl + "cloud", c => c.ReservationPull = true))
            {
                const string Envelope = "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body>{0}</SOAP-ENV:Body></SOAP-ENV:Envelope>";
                // the cancellation of a booking the hotel does not have
                listener.Replies["urlPegasusGetReservations"] = string.Format(Envelope, "<OTA_ResRetrieveRS xmlns=\"http://www.opentravel.org/OTA/2003/05\">"
                    + "<ReservationsList><HotelReservation ResStatus=\"Cancel\"><ResGlobalInfo><HotelReservationIDs><HotelReservationID ResID_Value=\"PG-" + hotel.Code + "\"/></HotelReservationIDs></ResGlobalInfo></HotelReservation></ReservationsList></OTA_ResRetrieveRS>");
                // The report is answered with Success.
                listener.Replies["urlPegasusReservationResponse"] = string.Format(Envelope, "<OTA_NotifReportRS xmlns=\"http://www.opentravel.org/OTA/2003/05\"><Success/></OTA_NotifReportRS>");

                Echn.Create(listener.BaseUrl).GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                // Exactly one report is posted for the single cancellation.
                Assert.Single(listener.Requests, r => r.Path.EndsWith("/urlPegasusReservationResponse"));
                // logged as a booking the hotel does not have, and its confirmation as sent
                Assert.Equal(new object[] { (int)ExternalChannel.Data.ChannelReservationInformation.EError.ReservationUnknown + "|0" },
                    Rows("select eres_errc || '|' || echn_notc from twnh_eres where echh_id = :id", hotel));
            }
        }

        /// <summary>Pegasus's retrieval reply listing the given HotelReservation elements.</summary>
        static string PegasusRetrieval(string reservations)
        {
            // Wraps the given HotelReservation elements in a Pegasus retrieval envelope. Callers
            // pass several reservations as one concatenated string.
            return "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body><OTA_ResRetrieveRS xmlns=\"http://www.opentravel.org/OTA/2003/05\">"
                + "<ReservationsList>" + reservations + "</ReservationsList></OTA_ResRetrieveRS></SOAP-ENV:Body></SOAP-ENV:Envelope>";
        }

        [Fact]
        public void APegasusRoomStayGetsTheGuestWhoseChannelRphItNames()
        {
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Create(EChannelType.Pegasus, EHotelType.AlmeVoPMS, listener.BaseUrl + "cloud", c => c.ReservationPull = true))
            {
                // guest 1 has no personal profile; the room stay names guest 2
                listener.Replies["urlPegasusGetReservations"] = PegasusRetrieval("<HotelReservation ResStatus=\"Reserved\" CreateDateTime=\"2026-03-01T10:00:00\"><UniqueID Type=\"14\" ID=\"PG-" + hotel.Code + "\"/>"
                    + "<RoomStays><RoomStay><RoomTypes><RoomType RoomTypeCode=\"RT1\" NumberOfUnits=\"1\"/></RoomTypes><RoomRates><RoomRate RoomTypeCode=\"RT1\" RatePlanCode=\"RP1\" NumberOfUnits=\"1\"><Rates>"
                    + "<Rate EffectiveDate=\"2026-04-10\" ExpireDate=\"2026-04-12\"><Base AmountAfterTax=\"100.00\" CurrencyCode=\"EUR\"/></Rate></Rates></RoomRate></RoomRates>"
                    + "<GuestCounts><GuestCount AgeQualifyingCode=\"10\" Count=\"2\"/></GuestCounts><TimeSpan Start=\"2026-04-10T00:00:00\" End=\"2026-04-12T00:00:00\"/>"
                    + "<Total AmountAfterTax=\"200.00\" CurrencyCode=\"EUR\"/><ResGuestRPHs><ResGuestRPH RPH=\"2\"/></ResGuestRPHs></RoomStay></RoomStays>"
                    + "<ResGuests><ResGuest ResGuestRPH=\"1\"/><ResGuest ResGuestRPH=\"2\"><Profiles><ProfileInfo><Profile ProfileType=\"1\"><Customer><PersonName><GivenName>Ana</GivenName><Surname>Lopez</Surname></PersonName></Customer></Profile></ProfileInfo></Profiles></ResGuest></ResGuests>"
                    + "</HotelReservation>");
                // The PMS reply matches the booking by Order 1.
                listener.Replies["ManageReservations"] = ManageReservationsReply(Booked);

                Echn.Create(listener.BaseUrl).GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                // The PMS call must carry the surname of the guest the room stay names, even
                // though a guest without a profile is listed first.
                Assert.Contains("Lopez", Assert.Single(listener.Requests, r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations").Body);
            }
        }

        [Fact]
        public void APegasusCancellationWithoutGlobalInfoIsRejectedAloneAndTheOthersAreRead()
        {
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Create(EChannelType.Pegasus, EHotelType.AlmeVoPMS, listener.BaseUrl + "cloud", c => c.ReservationPull = true))
            {
                // The first cancellation has no ResGlobalInfo and therefore no id. The second
                // names PG plus the hotel code.
                listener.Replies["urlPegasusGetReservations"] = PegasusRetrieval("<HotelReservation ResStatus=\"Cancel\"/><HotelReservation ResStatus=\"Cancel\"><ResGlobalInfo><HotelReservationIDs>"
                    + "<HotelReservationID ResID_Value=\"PG-" + hotel.Code + "\"/></HotelReservationIDs></ResGlobalInfo></HotelReservation>");

                Echn.Create(listener.BaseUrl).GetAndExportIdsReservations(Now, hotel.ServiceIdentifier);

                // Only the second cancellation is recorded, so the first was skipped without
                // stopping the read.
                Assert.Equal(new object[] { "PG-" + hotel.Code }, Rows("select rese_cids from twnh_erch where echh_id = :id", hotel));
            }
        }

        /// <summary>
        /// A hotel of the given PMS kind with one channel link, written the way the back office writes
        /// them (016 Context): its group (with the cloud PMS's address), the link (with the channel's URLs where given), the
        /// room/rate mapping RT1/RP1 -> DBL/BAR, the channel's default configuration row where the
        /// channel has none, and the link assigned to a reservation service of its own, so a job
        /// run under that service sees only this hotel. Dispose removes every row the jobs and the
        /// seed wrote.
        /// </summary>
        public sealed class SeededHotel : IDisposable
        {
            /// <summary>
            /// "H" plus the seed's unique part. Tests rebuild the cloud user name from it.
            /// </summary>
            public string Code;
            /// <summary>
            /// "X" plus the unique part. This is the code the channel knows the hotel by, and it
            /// appears in the pull request.
            /// </summary>
            public string ChannelHotelCode;
            /// <summary>
            /// Running the job under this identifier limits it to this hotel's link.
            /// </summary>
            public string ServiceIdentifier;
            /// <summary>
            /// ChannelId keys both the Rows queries and most of the deletes in Dispose.
            /// </summary>
            public Guid ChannelId, HotelId;
            Guid _groupId;
            /// <summary>
            /// Set only when this seed inserted the channel type's default configuration, so
            /// Dispose deletes only a row it created.
            /// </summary>
            Guid? _channelConfigId;

            /// <summary>
            /// Expedia link with reservation pull on and two URLs, pull and confirm, both on the
            /// listener. The cloud end point is always BaseUrl plus "cloud".
            /// </summary>
            public static SeededHotel Expedia(string baseUrl, EHotelType hotelType = EHotelType.AlmeVoPMS)
            {
                return Create(EChannelType.Expedia, hotelType, baseUrl + "cloud", channel => channel.ReservationPull = true,
                    EUrlType.GetPullReservations, baseUrl + "GetPullReservations", EUrlType.ConfirmNewReservationsPull, baseUrl + "ConfirmNewReservationsPull");
            }

            /// <summary>
            /// urls is a flat list of pairs: an EUrlType followed by the URL string. An odd count
            /// fails on urls[i + 1], and a wrong type fails at the cast. set runs before the link
            /// is saved, so its changes are stored with it.
            /// </summary>
            public static SeededHotel Create(EChannelType channelType, EHotelType hotelType, string cloudEndPoint, Action<WebBusiness.Objects.HotelChannel> set, params object[] urls)
            {
                // Eight upper-case hex characters from a new Guid make every code in the seed
                // unique, so tests can share one database.
                string unique = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
                var seeded = new SeededHotel { Code = "H" + unique, ChannelHotelCode = "X" + unique, ServiceIdentifier = "S7-" + unique };
                var ctx = Echn.BackOffice();
                // The cloud user and address stored on the group are what the cloud PMS call
                // sends.
                var group = new Group { Code = "G" + unique, Name = "Group " + unique, Password = "gp", CloudEndPoint = cloudEndPoint, CloudUser = "cu" + unique, CloudPassword = "cp" };
                ctx.Groups.SaveObject(group);
                seeded._groupId = group.Id;
                var hotel = new Hotel { HotelCode = seeded.Code, HotelName = "Hotel " + unique, Active = true, HotelType = hotelType, GroupId = group.Id };
                ctx.Hotels.SaveObject(hotel);
                seeded.HotelId = hotel.Id;
                var channel = new WebBusiness.Objects.HotelChannel
                {
                    HotelId = hotel.Id, ChannelType = channelType, ChannelHotelCode = seeded.ChannelHotelCode, ChannelHotelName = channelType + " " + unique,
                    ChannelHotelPassword = "pw" + unique, Active = true, HotelChannelRelationShortID = unique, EmailConfirmation = "hotel" + unique + "@example.com", CommunicationLanguage = "EN"
                };
                set(channel);
                // Saving assigns channel.Id, which the URL rows, the mapping and the service
                // activity all reference.
                ctx.HotelsChannels.SaveObject(channel);
                seeded.ChannelId = channel.Id;
                // Steps two at a time through the pairs of URL type and URL.
                for (int i = 0; i < urls.Length; i += 2)
                    ctx.HotelsChannels.ChannelspecificUrls.SaveObject(new ChannelSpecificUrl { HotelChannelId = channel.Id, UrlType = (EUrlType)urls[i], Url = (string)urls[i + 1] });
                // The only room/rate mapping: channel RT1/RP1 to PMS DBL/BAR. ImportReservations
                // is set to true.
                ctx.RoomTypes.SaveObject(new RoomType
                {
                    HotelChannelId = channel.Id, ChannelRoomType = "RT1", ChannelRate = "RP1", PMSRoomTypeCode = "DBL", PMSRoomTypeName = "Double",
                    PMSPriceRateCode = "BAR", PMSPriceRateName = "Best rate", PMSRatePlanCode = "1", ImportReservations = true
                });
                // Assigns the link to the EXPORT_RESERVATION operation under this seed's service
                // identifier.
                ctx.ServicesHotelsActivity.SaveObject(new ServiceHotelActivity { Operation = EServiceOperation.EXPORT_RESERVATION, ServiceIdentifier = seeded.ServiceIdentifier, ChannelId = channel.Id });
                // The default configuration row is shared by channel type. It is inserted only
                // when the type has none, and then remembered so that Dispose removes it.
                if (Echn.Column("select chcf_id from twnh_chcf where echn_code = :c", ParameterCollection.Set("c", (int)channelType)).Count == 0)
                {
                    // Pull and confirmation timeouts of 30000, with fixed communication
                    // credentials.
                    var config = new WebBusiness.Objects.ChannelConfigurationDefault { ChannelType = channelType, TimeOutPullReservations = 30000, TimeOutConfirmationReservations = 30000, FixUserComunication = "user", FixPasswordComunication = "pass" };
                    ctx.ChannelConfigurationDefaults.SaveObject(config);
                    seeded._channelConfigId = config.Id;
                }
                return seeded;
            }

            public void Dispose()
            {
                var id = ParameterCollection.Set("id", ChannelId.ToByteArray());
                // twnh_erep1 rows are reached only through twnh_erch, so they are deleted first,
                // while the subquery can still find their erch_id.
                Echn.Execute("delete from twnh_erep1 where erch_id in (select erch_id from twnh_erch where echh_id = :id)", id);
                // The link's own row, twnh_echh, comes last in this list, after every table that
                // refers to it by echh_id.
                foreach (string table in new[] { "twnh_eres", "twnh_erch", "twnh_coer", "twnh_arrq", "twnh_ecrtp", "twnh_ecur", "twnh_svhh", "twnh_echh" })
                    Echn.Execute("delete from " + table + " where echh_id = :id", id);
                // The hotel and the group are deleted by their own ids, after the link rows.
                Echn.Execute("delete from twnh_hote where hote_id = :id", ParameterCollection.Set("id", HotelId.ToByteArray()));
                Echn.Execute("delete from twnh_grup where grup_id = :id", ParameterCollection.Set("id", _groupId.ToByteArray()));
                // Only a configuration row this seed inserted is removed; a pre-existing one
                // stays.
                if (_channelConfigId.HasValue)
                    Echn.Execute("delete from twnh_chcf where chcf_id = :id", ParameterCollection.Set("id", _channelConfigId.Value.ToByteArray()));
            }
        }
    }
}
