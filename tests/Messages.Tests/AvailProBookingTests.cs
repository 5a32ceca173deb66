/*
 * Checks the AvailPro message classes against literal XML. Write flattens serializer output to a
 * single comparable line. The first test deserializes a retrieval reply and walks its bookings,
 * rooms, stays, guests and customer. The second serializes the retrieval and acknowledgement
 * requests and compares them with exact text, so any change to element or attribute names, their
 * order or the root name breaks it.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using VellaRel;
using Xunit;

namespace Messages.Tests
{
    // The AvailPro channel's messages (003_VellaRel), read and written with XmlSerializer as
    // CHN_AvailProImport does.
    public class AvailProBookingTests
    {
        static string Write(object message)
        {
            var writer = new StringWriter();
            // Mapping an empty prefix to an empty namespace stops XmlSerializer from adding the
            // xsi and xsd declarations to the root.
            var ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            new XmlSerializer(message.GetType()).Serialize(writer, message, ns);
            string xml = writer.ToString();
            // Drops everything up to and including the XML declaration's ?>, then removes the line
            // breaks and the two-space indentation, leaving one line.
            return xml.Substring(xml.IndexOf("?>") + 2).Replace("\r", "").Replace("\n", "").Replace("  ", "");
        }

        [Fact]
        public void ReadsABookingWithItsRoomStaysAndCustomer()
        {
            const string xml =
                "<message><success/><bookings hotelId=\"H1\">" +
                "<booking id=\"B1\" currency=\"EUR\" totalAmount=\"230.50\" paxCount=\"2\" date=\"2024-04-01T10:00:00\">" +
                "<rooms><room id=\"R1\" uniqueId=\"U1\" status=\"Modify\">" +
                "<stays><stay from=\"2024-05-01\" to=\"2024-05-03\" quantity=\"1\" unitPrice=\"115.25\" rateCode=\"BAR\"/></stays>" +
                "<guests><guest firstName=\"Ana\" lastName=\"Silva\"/></guests>" +
                "</room></rooms>" +
                "<customer firstName=\"Ana\" lastName=\"Silva\"><contact email=\"ana@example.org\"/></customer>" +
                "</booking></bookings></message>";

            var reply = (BookingRetrievalRS)new XmlSerializer(typeof(BookingRetrievalRS)).Deserialize(new StringReader(xml));

            // Items holds the reply's choice elements in document order, so the success marker
            // comes first.
            Assert.IsType<SuccessType>(reply.Items[0]);
            BookingsRS bookings = reply.Items.OfType<BookingsRS>().Single();
            Assert.Equal("H1", bookings.hotelId);
            Booking booking = bookings.Bookings.Single();
            Assert.Equal(230.50m, booking.totalAmount);
            // date stays a string, unlike the stay dates, which are read as DateTime.
            Assert.Equal("2024-04-01T10:00:00", booking.date);
            BookingRoom room = booking.rooms.Single();
            Assert.Equal(BookingRoomStatusCode.Modify, room.status);
            BookingRoomStay stay = room.stays.Single();
            Assert.Equal(new DateTime(2024, 5, 3), stay.to);
            Assert.Equal(115.25m, stay.unitPrice);
            Assert.Equal("Silva", room.guests.Single().lastName);
            Assert.Equal("ana@example.org", booking.customer.contact.email);
        }

        [Fact]
        public void RetrievalAndAcknowledgementRequestsAreBothMessages()
        {
            var auth = new Authentication { login = "usr", password = "pwd" };
            var retrieval = new BookingRetrievalRQ { authentication = auth, bookings = new BookingsRQ { hotelId = "H1" } };
            var ack = new BookingAcknowledgmentRQ
            {
                authentication = auth,
                bookingConfirmations = new BookingConfirmation
                {
                    hotelId = "H1",
                    Bookings = new[] { new BookingRoomConfirmation { id = "B1", uniqueId = "U1", providerId = "PMS-9", status = BookingRoomStatusCode.Cancel } }
                }
            };

            // Both requests share the message root element, and XmlSerializer writes empty
            // elements with a space before />, which the expected text keeps.
            Assert.Equal("<message><authentication login=\"usr\" password=\"pwd\" /><bookings hotelId=\"H1\" /></message>", Write(retrieval));
            Assert.Equal("<message><authentication login=\"usr\" password=\"pwd\" /><bookingConfirmations hotelId=\"H1\">"
                + "<bookingConfirmation id=\"B1\" uniqueId=\"U1\" providerId=\"PMS-9\" status=\"Cancel\" /></bookingConfirmations></message>", Write(ack));
        }
    }
}
