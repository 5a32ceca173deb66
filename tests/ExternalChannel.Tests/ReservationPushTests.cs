/*
 * Drives ReservationSyncPush, in which a channel pushes an OTA reservation notification for one of
 * its hotels. It runs against a stored hotel channel and a local listener standing in for the PMS.
 * The booking's room and rate are mapped with MapRoom, and the listener answers the PMS's
 * ManageReservations call with a fixed reply. The tests check the OTA answer, the body sent to the
 * PMS and the reservation rows written. Further cases cover a guarantee card with no card type,
 * and pushes that must be refused before anything reaches the PMS.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using GenericOTAMessages;
using Xunit;

namespace ExternalChannel.Tests
{
    /// <summary>A channel pushes a reservation (ReservationSyncPush, ReservationSyncPushProcess).</summary>
    public class ReservationPushTests
    {
        /// <summary>
        /// The reservation code the fake PMS returns; it must reappear in the OTA answer and in the
        /// stored reservation row.
        /// </summary>
        const string PmsCode = "PMS-881";

        /// <summary>A channel's OTA reservation notification: one room, two nights, a guest with phone, e-mail and address.</summary>
        static OTA_HotelResNotifRQ Notification(string bookingId, string status)
        {
            string xml = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<OTA_HotelResNotifRQ xmlns=""http://www.opentravel.org/OTA/2003/05"" EchoToken=""E1"" TimeStamp=""2026-03-01T10:00:00"" Version=""1.0"">
  <HotelReservations>
    <HotelReservation CreateDateTime=""2026-03-01T10:00:00"" ResStatus=""" + status + @""">
      <UniqueID Type=""14"" ID=""" + bookingId + @"""/>
      <RoomStays>
        <RoomStay>
          <RoomTypes><RoomType RoomTypeCode=""RT1"" NumberOfUnits=""1""/></RoomTypes>
          <RatePlans><RatePlan RatePlanCode=""RP1""/></RatePlans>
          <RoomRates>
            <RoomRate RoomTypeCode=""RT1"" RatePlanCode=""RP1"" NumberOfUnits=""1"" EffectiveDate=""2026-04-10"" ExpireDate=""2026-04-12"">
              <Rates>
                <Rate EffectiveDate=""2026-04-10"" ExpireDate=""2026-04-11"">
                  <Total AmountAfterTax=""100.00"" CurrencyCode=""EUR""/>
                </Rate>
              </Rates>
            </RoomRate>
          </RoomRates>
          <GuestCounts><GuestCount AgeQualifyingCode=""10"" Count=""2""/></GuestCounts>
          <TimeSpan Start=""2026-04-10"" End=""2026-04-12""/>
          <Total AmountAfterTax=""200.00"" CurrencyCode=""EUR""/>
          <ResGuestRPHs><ResGuestRPH RPH=""1""/></ResGuestRPHs>
        </RoomStay>
      </RoomStays>
      <ResGuests>
        <ResGuest ResGuestRPH=""1"">
          <Profiles><ProfileInfo><Profile ProfileType=""1""><Customer><PersonName><GivenName>Ana</GivenName><Surname>Lopez</Surname></PersonName>
            <Telephone PhoneTechType=""1"" PhoneNumber=""+34 911 222 333""/><Email>ana.lopez@example.com</Email>
            <Address><AddressLine>Calle Mayor 1</AddressLine><CityName>Madrid</CityName><CompanyName>Acme</CompanyName></Address></Customer></Profile></ProfileInfo></Profiles>
        </ResGuest>
      </ResGuests>
      <ResGlobalInfo><Total AmountAfterTax=""200.00"" CurrencyCode=""EUR""/></ResGlobalInfo>
    </HotelReservation>
  </HotelReservations>
</OTA_HotelResNotifRQ>";
            return (OTA_HotelResNotifRQ)new XmlSerializer(typeof(OTA_HotelResNotifRQ)).Deserialize(new StringReader(xml));
        }

        /// <summary>
        /// The PMS's success reply: status code zero and one individual reservation, Order 1,
        /// carrying PmsCode.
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
            <RoomReservation>
              <ReservationCode>" + PmsCode + @"</ReservationCode>
              <CheckIn>2026-04-10T00:00:00</CheckIn>
              <CheckOut>2026-04-12T00:00:00</CheckOut>
            </RoomReservation>
          </ResponseIndividualReservation>
        </IndividualReservations>
      </ManageReservationsResult>
    </ManageReservationsResponse>
  </soap:Body>
</soap:Envelope>";

        [Fact]
        public void APushedBookingIsLoadedIntoThePmsAndAnsweredWithThePmsCode()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.GenericOTA, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ReservationSyncPush = true))
            {
                hotel.MapRoom("RT1", "RP1", "DBL", "BAR");
                listener.Replies["ManageReservations"] = PmsBooked;
                // Built from the unique hotel code, so each run's booking id differs.
                string bookingId = "OTA-" + hotel.Hotel.HotelCode;

                // The password argument matches the ChannelHotelPassword that PublicCallHotel
                // stores; the user and hotel code are the channel's, not the hotel's.
                var response = Assert.IsType<OTA_HotelResNotifRS>(Echn.Create(listener.BaseUrl).ReservationSyncPush(true, hotel.Channel.ChannelHotelUser, true, "pass",
                    hotel.Channel.ChannelHotelCode, EChannelType.GenericOTA, Notification(bookingId, "Book")));

                Assert.Contains(response.Items, i => i is SuccessType);
                var booked = response.Items.OfType<HotelReservationsType>().Single().HotelReservation.Single();
                Assert.Equal("Book", booked.ResStatus);
                Assert.Equal(bookingId, booked.UniqueID.Single().ID);
                // The PMS's reservation code comes back as the hotel reservation id, next to the
                // channel's own booking id.
                Assert.Equal(PmsCode, booked.ResGlobalInfo.HotelReservationIDs.Single().ResID_Value);
                // The PMS call is recognised by its SOAP action; its body must carry the channel
                // booking id and the mapped PMS room and rate, not RT1 and RP1.
                string pms = Assert.Single(listener.Requests, r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations").Body;
                Assert.Contains("<ExternalReservationCode>" + bookingId + "</ExternalReservationCode>", pms);
                Assert.Contains("<RoomType>DBL</RoomType>", pms);
                Assert.Contains("<PriceRateCode>BAR</PriceRateCode>", pms);
                // One twnh_erch row holds the channel booking id.
                Assert.Equal(new object[] { bookingId }, Echn.Column("select rese_cids from twnh_erch where echh_id = :id", hotel.IdParameter()).ToArray());
                // One twnh_eres row holds the PMS code, the mapped room and the guest's contact
                // details, joined here with a bar so they compare as one value.
                Assert.Equal(new object[] { PmsCode + "|DBL|+34 911 222 333|ana.lopez@example.com|Calle Mayor 1|Acme" },
                    Echn.Column("select rese_cdnh || '|' || roty_nhcd || '|' || eres_tele || '|' || eres_mail || '|' || eres_addr || '|' || eres_comp from twnh_eres where echh_id = :id", hotel.IdParameter()).ToArray());
            }
        }
        [Fact]
        public void APushedBookingWhoseGuaranteeCardHasNoCardTypeIsStillLoaded()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.GenericOTA, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ReservationSyncPush = true))
            {
                hotel.MapRoom("RT1", "RP1", "DBL", "BAR");
                listener.Replies["ManageReservations"] = PmsBooked;
                var notification = Notification("OTA-" + hotel.Hotel.HotelCode, "Book");
                // Adds a guarantee whose payment card has a card code and a holder name but no
                // card type; the push must still succeed and reach the PMS exactly once.
                notification.HotelReservations.HotelReservation[0].RoomStays[0].Guarantee = new[] { new GuaranteeType { GuaranteesAccepted = new[] {
                    new GuaranteeTypeGuaranteeAccepted { Item = new PaymentCardType { CardCode = "VI", CardHolderName = "Ana Lopez" } } } } };

                var response = Assert.IsType<OTA_HotelResNotifRS>(Echn.Create(listener.BaseUrl).ReservationSyncPush(true, hotel.Channel.ChannelHotelUser, true, "pass",
                    hotel.Channel.ChannelHotelCode, EChannelType.GenericOTA, notification));

                Assert.Contains(response.Items, i => i is SuccessType);
                Assert.Single(listener.Requests, r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations");
            }
        }
            [Fact]
        public void APushForAHotelWithoutSyncPushOrWithAnotherPasswordIsRefusedBeforeThePms()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.GenericOTA, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ReservationSyncPush = false))
            {
                hotel.MapRoom("RT1", "RP1", "DBL", "BAR");
                var echn = Echn.Create(listener.BaseUrl);

                var refused = Assert.Throws<ExternalChannel.CHNExceptions.ChannelCommunicationException>(() => echn.ReservationSyncPush(true, hotel.Channel.ChannelHotelUser, true, "pass",
                    hotel.Channel.ChannelHotelCode, EChannelType.GenericOTA, Notification("OTA-1", "Book")));
                // Same hotel but a password that does not match: this is reported as an unknown
                // hotel rather than as a wrong password.
                var unknown = Assert.Throws<ExternalChannel.CHNExceptions.ChannelCommunicationException>(() => echn.ReservationSyncPush(true, hotel.Channel.ChannelHotelUser, true, "other",
                    hotel.Channel.ChannelHotelCode, EChannelType.GenericOTA, Notification("OTA-1", "Book")));

                Assert.Equal("Invalid operation for this hotel", refused.Message);
                Assert.Equal("Hotel not found", unknown.Message);
                // Both refusals happen before the PMS is called and before any reservation row is
                // written.
                Assert.Empty(listener.Requests);
                Assert.Empty(Echn.Column("select rese_cids from twnh_erch where echh_id = :id", hotel.IdParameter()));
            }
        }
    }
}
