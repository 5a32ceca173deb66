/*
 * Follows one Expedia booking from retrieval to confirmation. A literal BookingRetrievalRS reply
 * in the retrieval namespace is deserialized, and its booking, room stay, guest counts, daily
 * rates, totals, payment card, primary guest, reward program and special request are checked. A
 * BookingConfirmRQ is then built from the booking id, serialized and read back with LINQ to XML
 * under the confirmation namespace. The message classes fix both namespaces, so the test fails if
 * either side is bound to another one.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using ExpediaMessages2015.BC;
using ExpediaMessages2015.BR;
using Xunit;

namespace Messages.Tests
{
    public class ExpediaBookingTests
    {
        /// <summary>
        /// Namespace of the confirmation request, which is distinct from the retrieval reply's.
        /// </summary>
        static readonly XNamespace BC = "http://www.expediaconnect.com/EQC/BC/2007/09";

        const string RetrievalReply =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
            "<BookingRetrievalRS xmlns=\"http://www.expediaconnect.com/EQC/BR/2014/01\">" +
            "<Bookings>" +
            "<Booking id=\"987654321\" type=\"Book\" createDateTime=\"2024-04-20T09:15:00Z\" source=\"Expedia\" status=\"pending\">" +
            "<Hotel id=\"1234\"/>" +
            "<RoomStay roomTypeID=\"200\" ratePlanID=\"200A\">" +
            "<StayDate arrival=\"2024-05-01\" departure=\"2024-05-03\"/>" +
            "<GuestCount adult=\"2\" child=\"1\"><Child age=\"7\"/></GuestCount>" +
            "<PerDayRates currency=\"EUR\">" +
            "<PerDayRate stayDate=\"2024-05-01\" baseRate=\"100.00\" extraPersonFees=\"15.00\"/>" +
            "<PerDayRate stayDate=\"2024-05-02\" baseRate=\"110.00\"/>" +
            "</PerDayRates>" +
            "<Total amountAfterTaxes=\"225.00\" amountOfTaxes=\"20.45\" currency=\"EUR\"/>" +
            "<PaymentCard cardCode=\"VI\" cardNumber=\"4111111111111111\" seriesCode=\"123\" expireDate=\"0726\">" +
            "<CardHolder name=\"Ana Ruiz\" address=\"Calle Mayor 1\" city=\"Madrid\" stateProv=\"M\" country=\"es\" postalCode=\"28013\"/>" +
            "</PaymentCard>" +
            "</RoomStay>" +
            "<PrimaryGuest>" +
            "<Name givenName=\"Ana\" middleName=\"\" surname=\"Ruiz\"/>" +
            "<Phone countryCode=\"34\" cityAreaCode=\"91\" number=\"5551234\"/>" +
            "<Email>ana@example.com</Email>" +
            "</PrimaryGuest>" +
            "<RewardProgram code=\"HRW\" number=\"555\"/>" +
            "<SpecialRequest code=\"2.1\">Non-smoking</SpecialRequest>" +
            "</Booking>" +
            "</Bookings>" +
            "</BookingRetrievalRS>";

        [Fact]
        public void ReadsABookingRetrievalReplyAndConfirmsTheBooking()
        {
            var reply = (BookingRetrievalRS)new XmlSerializer(typeof(BookingRetrievalRS)).Deserialize(new StringReader(RetrievalReply));

            var booking = Assert.Single(Assert.Single(reply.Items.OfType<BookingRetrievalRSBookings>()).Booking);
            Assert.Equal("987654321", booking.id);
            Assert.Equal(BookingRetrievalRSBookingsBookingType.Book, booking.type);
            Assert.Equal("Expedia", booking.source);
            // Comparing in UTC keeps the check independent of the machine's time zone, since the
            // deserialized value may come back as local time.
            Assert.Equal(new DateTime(2024, 4, 20, 9, 15, 0, DateTimeKind.Utc), booking.createDateTime.ToUniversalTime());
            var stay = booking.RoomStay;
            Assert.Equal("200", stay.roomTypeID);
            Assert.Equal("200A", stay.ratePlanID);
            Assert.Equal(new DateTime(2024, 5, 3), stay.StayDate.departure);
            Assert.Equal(2, stay.GuestCount.adult);
            Assert.True(stay.GuestCount.childSpecified);
            Assert.Equal(7, Assert.Single(stay.GuestCount.Child).age);
            Assert.Equal(2, stay.PerDayRates.PerDayRate.Length);
            Assert.True(stay.PerDayRates.PerDayRate[0].extraPersonFeesSpecified);
            Assert.False(stay.PerDayRates.PerDayRate[1].extraPersonFeesSpecified);
            Assert.Equal(110.00m, stay.PerDayRates.PerDayRate[1].baseRate);
            Assert.Equal(225.00m, stay.Total.amountAfterTaxes);
            Assert.Equal("0726", stay.PaymentCard.expireDate);
            Assert.Equal("es", stay.PaymentCard.CardHolder.country);
            Assert.Equal("Ruiz", booking.PrimaryGuest.Name.surname);
            Assert.True(booking.PrimaryGuest.Phone.countryCodeSpecified);
            // cityAreaCode is numeric, so the attribute text is parsed to an int.
            Assert.Equal(91, booking.PrimaryGuest.Phone.cityAreaCode);
            Assert.Equal("HRW", Assert.Single(booking.RewardProgram).code);
            Assert.Equal("Non-smoking", Assert.Single(booking.SpecialRequest).Value);

            var confirm = new BookingConfirmRQ
            {
                Authentication = new BookingConfirmRQAuthentication { username = "user", password = "secret" },
                Hotel = new BookingConfirmRQHotel { id = "1234" },
                BookingConfirmNumbers = new[]
                {
                    new BookingConfirmRQBookingConfirmNumber { bookingID = booking.id, bookingType = BookingConfirmRQBookingConfirmNumberBookingType.Book, confirmNumber = "NH-4711", confirmTime = new DateTime(2024, 4, 20, 10, 0, 0) },
                },
            };
            var writer = new StringWriter();
            new XmlSerializer(typeof(BookingConfirmRQ)).Serialize(writer, confirm);
            var root = XDocument.Parse(writer.ToString()).Root;

            Assert.Equal(BC + "BookingConfirmRQ", root.Name);
            Assert.Equal("user", (string)root.Element(BC + "Authentication").Attribute("username"));
            Assert.Equal("1234", (string)root.Element(BC + "Hotel").Attribute("id"));
            var number = Assert.Single(root.Element(BC + "BookingConfirmNumbers").Elements(BC + "BookingConfirmNumber"));
            Assert.Equal("987654321", (string)number.Attribute("bookingID"));
            Assert.Equal("Book", (string)number.Attribute("bookingType"));
            Assert.Equal("NH-4711", (string)number.Attribute("confirmNumber"));
            // StartsWith accepts whatever zone suffix or fraction the serializer appends to this
            // unspecified-kind time.
            Assert.StartsWith("2024-04-20T10:00:00", (string)number.Attribute("confirmTime"));
        }
    }
}
