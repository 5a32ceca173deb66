/*
 * Reads reservation replies and pushed reservation notifications of several channels from
 * hand-written XML through each channel's own classes, and checks that nested values arrive typed
 * as those classes declare them, as DateTime, decimal, enum or plain string. One test goes the
 * other way and builds a confirmation reply, writing it with RoundTrip. Most samples sit in the
 * OTA namespace; the last two use un-namespaced XML of their own. Where a class keeps a choice of
 * elements in Items, the test picks the part it needs by type.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using static ChannelMessages.Tests.Xml;

namespace ChannelMessages.Tests
{
    /// <summary>Channels' reservation replies, read through the channel's classes.</summary>
    public class ReservationMessageTests
    {
        /// <summary>
        /// The reservation travels as a whole OTA_HotelResNotifRQ inside MessageContent of a GetMsg
        /// reply, so the test unwraps the Messages part of Items, the request in the first
        /// Message's content and then its first reservation.
        /// </summary>
        [Fact]
        public void GenericOta_GetMsgReplyCarriesTheReservationAndItsMappings()
        {
            string xml = "<OTA_HotelGetMsgRS xmlns='" + Ota + "'><Success/><Messages><Message HotelCode='H1' MessageType='All'><MessageContent>" +
                         "<OTA_HotelResNotifRQ Version='1'><HotelReservations><HotelReservation ResStatus='Book' CreateDateTime='2024-05-01T10:00:00'>" +
                         "<UniqueID Type='14' ID='R-1'/><RoomStays><RoomStay><TimeSpan Start='2024-06-01' End='2024-06-03'/></RoomStay></RoomStays>" +
                         "<ResGlobalInfo><HotelReservationIDs><HotelReservationID ResID_Value='R-1' ResID_Source='CRS'/></HotelReservationIDs></ResGlobalInfo>" +
                         "<TPA_Extensions><TPAMapping ID='AlmeVo'><RoomRateMapping RoomRateRPH='1' RoomTypeCode='DBL' RatePlanCode='HalfBoard'/></TPAMapping></TPA_Extensions>" +
                         "</HotelReservation></HotelReservations></OTA_HotelResNotifRQ></MessageContent></Message></Messages></OTA_HotelGetMsgRS>";

            var rs = Read<GenericOTAMessages.OTA_HotelGetMsgRS>(xml);

            var messages = rs.Items.OfType<GenericOTAMessages.OTA_HotelGetMsgRSMessages>().Single();
            var rq = messages.Message[0].MessageContent.OfType<GenericOTAMessages.OTA_HotelResNotifRQ>().Single();
            var res = rq.HotelReservations.HotelReservation[0];
            Assert.Equal("Book", res.ResStatus);
            Assert.Equal("R-1", res.UniqueID[0].ID);
            // TimeSpan.End is a DateTime here, so the date-only End attribute reads as midnight of
            // that day and equals a DateTime built from the date alone.
            Assert.Equal(new DateTime(2024, 6, 3), res.RoomStays[0].TimeSpan.End);
            Assert.Equal("CRS", res.ResGlobalInfo.HotelReservationIDs[0].ResID_Source);
            // TPA_Extensions and TPAMapping both keep their children in Items, so the rate mapping
            // is reached through two OfType filters; the RatePlanCode text HalfBoard becomes the
            // PMSRatePlans.HalfBoard member.
            var mapping = res.TPA_Extensions.Items.OfType<GenericOTAMessages.TPAMapping>().Single();
            var rate = mapping.Items.OfType<GenericOTAMessages.RoomRateMapping>().Single();
            Assert.Equal(GenericOTAMessages.PMSRatePlans.HalfBoard, rate.RatePlanCode);
        }

        [Fact]
        public void Egds_ConfirmationIsWrittenAsOtaHotelResNotifRS()
        {
            // Items is given a Success part and the reservations, in that order; the checks below
            // expect a Success element and a HotelReservations element under the root.
            var rs = new OTA_EGDSMessages.OTA_HotelResNotifRS { EchoToken = "e1", TransactionIdentifier = "t1" };
            var reservations = new OTA_EGDSMessages.HotelReservationsType { HotelReservation = new[] { new OTA_EGDSMessages.HotelReservationsTypeHotelReservation { ResStatus = "Book" } } };
            rs.Items = new object[] { new OTA_EGDSMessages.SuccessType(), reservations };

            var back = RoundTrip(rs, out XDocument doc);

            // O builds the name in the OTA namespace, so this compares the namespace of the root
            // as well as its local name.
            Assert.Equal(O("OTA_HotelResNotifRS"), doc.Root.Name);
            Assert.NotNull(doc.Root.Element(O("Success")));
            Assert.Equal("Book", (string)doc.Root.Element(O("HotelReservations")).Element(O("HotelReservation")).Attribute("ResStatus"));
            Assert.Equal("t1", back.TransactionIdentifier);
        }

        /// <summary>
        /// The root element OTA_HotelResRS differs from the class name, yet HotelResResponseType
        /// reads it, so the test depends on the class's root mapping naming that element; otherwise
        /// deserializing would throw.
        /// </summary>
        [Fact]
        public void Cubilis_OtaHotelResRSIsReadAsHotelResResponseType()
        {
            string xml = "<OTA_HotelResRS xmlns='" + Ota + "'><Success/><HotelReservations><HotelReservation ResStatus='Reserved'>" +
                         "<UniqueID Type='14' ID='C9'/></HotelReservation></HotelReservations></OTA_HotelResRS>";

            var rs = Read<CubilisMessages.HotelResResponseType>(xml);

            var res = rs.Items.OfType<CubilisMessages.HotelReservationsType>().Single().HotelReservation.Single();
            Assert.Equal("Reserved", res.ResStatus);
            Assert.Equal("C9", res.UniqueID[0].ID);
        }

        [Fact]
        public void BookAssist_SampleReplyIsRead()
        {
            // Shape of the Bookassist reply kept in CHN_BookAssistImport, with the root renamed as that channel class does.
            string xml = "<ns:HotelResResponseType xmlns:ns='" + Ota + "'><ns:Success/><ns:HotelReservations><ns:HotelReservation ResStatus='New'>" +
                         "<ns:RoomStays><ns:RoomStay IndexNumber='0'><ns:RoomRates><ns:RoomRate RoomTypeCode='17' NumberOfUnits='1'><ns:Rates>" +
                         "<ns:Rate EffectiveDate='2011-05-23' ExpireDate='2011-05-23' RateTypeCode='a'><ns:Base AmountAfterTax='110.00' CurrencyCode='USD'/></ns:Rate>" +
                         "</ns:Rates><ns:RoomRateDescription><ns:Text>Double Room</ns:Text></ns:RoomRateDescription></ns:RoomRate></ns:RoomRates>" +
                         "<ns:TimeSpan Start='2011-05-23' End='2011-05-25'/></ns:RoomStay></ns:RoomStays></ns:HotelReservation></ns:HotelReservations></ns:HotelResResponseType>";

            // The sample uses an ns prefix throughout; the serializer matches elements by
            // namespace, not by prefix, so these names read the same as default-namespace ones.
            var rs = Read<BookAssistMessages.BookAssistReservation.HotelResResponseType>(xml);

            var res = rs.Items.OfType<BookAssistMessages.BookAssistReservation.HotelReservationsType>().Single().HotelReservation.Single();
            var rate = res.RoomStays[0].RoomRates.RoomRate[0].Rates[0];
            Assert.Equal("New", res.ResStatus);
            // The attribute text 110.00 parses to a decimal equal to 110.00m, and EffectiveDate
            // reads as a DateTime.
            Assert.Equal(110.00m, rate.Base.AmountAfterTax);
            Assert.Equal(new DateTime(2011, 5, 23), rate.EffectiveDate);
        }

        [Fact]
        public void Omnibees_ResRetrieveReplyListsReservations()
        {
            string xml = "<OTA_ResRetrieveRS xmlns='" + Ota + "'><Success/><ReservationsList><HotelReservation ResStatus='Book' CreateDateTime='2024-01-02T03:04:05'>" +
                         "<UniqueID Type='14' ID='OB1'/></HotelReservation></ReservationsList></OTA_ResRetrieveRS>";

            // This class exposes ReservationsList directly as an array of reservations, not
            // through Items; CreateDateTimeSpecified turns true because the attribute is present
            // in the XML.
            var rs = Read<OmnibeesMessages.com.omnibees.pmscert.OTA_ResRetrieveRS>(xml);

            Assert.Equal("OB1", rs.ReservationsList.Single().UniqueID[0].ID);
            Assert.True(rs.ReservationsList[0].CreateDateTimeSpecified);
        }

        [Fact]
        public void SiteMinder_ResRetrieveReplyListsReservations()
        {
            string xml = "<OTA_ResRetrieveRS xmlns='" + Ota + "'><Success/><ReservationsList><HotelReservation ResStatus='Book'>" +
                         "<UniqueID Type='14' ID='SM1'/></HotelReservation></ReservationsList></OTA_ResRetrieveRS>";

            var rs = Read<SiteMinderMessages.WSSiteMinder.OTA_ResRetrieveRS>(xml);

            // The same reply shape goes through Items twice here: once for the ReservationsList
            // part, then again for its HotelReservationType entries.
            var list = rs.Items.OfType<SiteMinderMessages.WSSiteMinder.OTA_ResRetrieveRSReservationsList>().Single();
            Assert.Equal("SM1", list.Items.OfType<SiteMinderMessages.WSSiteMinder.HotelReservationType>().Single().UniqueID[0].ID);
        }

        [Fact]
        public void SynXis_GetMsgReplyCarriesTheNotification()
        {
            string xml = "<OTA_HotelGetMsgRS xmlns='" + Ota + "'><Messages><Message HotelCode='SX'><MessageContent><OTA_HotelResNotifRQ TimeStamp='2024-01-01T00:00:00'>" +
                         "<HotelReservations><HotelReservation CreateDateTime='2024-01-01T00:00:00'><UniqueID ID='SX-9' ID_Context='CrsConfirmNumber'/>" +
                         "<ResGlobalInfo><HotelReservationIDs><HotelReservationID ResID_Value='SX-9'/></HotelReservationIDs></ResGlobalInfo></HotelReservation>" +
                         "</HotelReservations></OTA_HotelResNotifRQ></MessageContent></Message></Messages></OTA_HotelGetMsgRS>";

            var rs = Read<SynXisMessages.OTA_HotelGetMsgRS>(xml);

            // Messages and HotelReservations are arrays, while MessageContent and UniqueID are
            // single objects in this namespace; CreateDateTime is a string, so it keeps the exact
            // attribute text, unlike the DateTime in the first test.
            var res = rs.Messages[0].MessageContent.OTA_HotelResNotifRQ.HotelReservations[0];
            Assert.Equal("SX-9", res.UniqueID.ID);
            Assert.Equal("2024-01-01T00:00:00", res.CreateDateTime);
        }

        [Fact]
        public void SynxisHtng_PushedReservationIsRead()
        {
            string xml = "<OTA_HotelResNotifRQ ResStatus='Commit' xmlns='" + Ota + "'><HotelReservations><HotelReservation>" +
                         "<RoomStays><RoomStay><BasicPropertyInfo HotelCode='HT1'/></RoomStay></RoomStays></HotelReservation></HotelReservations></OTA_HotelResNotifRQ>";

            var rq = Read<SynxisHTNGMessages.OTA_HotelResNotifRQ>(xml);

            // ResStatus on the root is an enum of transaction actions, so Commit becomes a member
            // rather than staying text; the hotel code sits in BasicPropertyInfo of the room stay.
            Assert.Equal(SynxisHTNGMessages.TransactionActionType.Commit, rq.ResStatus);
            Assert.Equal("HT1", rq.HotelReservations.HotelReservation[0].RoomStays[0].BasicPropertyInfo.HotelCode);
        }

        [Fact]
        public void Idiso_PushedReservationIsRead()
        {
            string xml = "<OTA_HotelResNotifRQ ResStatus='Book' TransactionIdentifier='T7' xmlns='" + Ota + "'><HotelReservations><HotelReservation ResStatus='Book'>" +
                         "<ResGlobalInfo><TimeSpan Start='2024-02-01' End='2024-02-05'/></ResGlobalInfo></HotelReservation></HotelReservations></OTA_HotelResNotifRQ>";

            var rq = Read<IdisoMessages.OTA_HotelResNotifRQ>(xml);

            Assert.Equal("T7", rq.TransactionIdentifier);
            // TimeSpan.End is a string in this namespace, so the date comes back unchanged as
            // text.
            Assert.Equal("2024-02-05", rq.HotelReservations.HotelReservation[0].ResGlobalInfo.TimeSpan.End);
        }

        [Fact]
        public void Booking_ReservationSummaryIsReadFromTheLowerCaseXml()
        {
            string xml = "<reservations><reservation><customer><first_name>Ana</first_name><last_name>Lopez</last_name></customer>" +
                         "<date>2024-03-01</date><id>123</id><time>10:00:00</time><room><arrival_date>2024-04-01</arrival_date><departure_date>2024-04-02</departure_date>" +
                         "<numberofguests>2</numberofguests><price date='2024-04-01' rate_id='55'>100.5</price><totalprice>100.5</totalprice></room></reservation></reservations>";

            // Lower-case element names with no namespace; each price keeps its amount as element
            // text in Text beside the rate_id attribute, and both stay strings.
            var rs = Read<BookingMessages.BookingRetrieveRS.Reservations>(xml);

            var reservation = rs.Reservation.Single();
            Assert.Equal("Lopez", reservation.Customer.Last_name);
            Assert.Equal("55", reservation.Room[0].Price[0].Rate_id);
            Assert.Equal("100.5", reservation.Room[0].Price[0].Text);
        }

        [Fact]
        public void ParityRates_PlainErrorReplyIsRead()
        {
            // A bare error reply: error is read from its element, with the message taken from its
            // child element.
            var rs = Read<ParityRatesMessages.ParityRatesResponse>("<ParityRatesResponse><error><message>bad key</message></error></ParityRatesResponse>");

            Assert.Equal("bad key", rs.error.message);
        }
    }
}
