/*
 * Deserializes an OTA reservation retrieval reply through the LanteDor message classes and checks
 * the reservation's status, room type, nightly rate, guest count, guarantee card and reservation
 * id. Several parts are choice elements, read from Items or Item and picked out by type or by a
 * cast.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ElriRio;
using Xunit;

namespace Messages.Tests
{
    public class LanteDorReservationTests
    {
        [Fact]
        public void ReadsAReservationWithItsGuaranteeCardAndPrices()
        {
            const string xml =
                "<OTA_ResRetrieveRS xmlns=\"http://www.opentravel.org/OTA/2003/05\"><Success/><ReservationsList>" +
                "<HotelReservation ResStatus=\"Commit\"><RoomStays><RoomStay>" +
                "<RoomTypes><RoomType RoomTypeCode=\"DBL\"/></RoomTypes>" +
                "<RoomRates><RoomRate RatePlanCode=\"BAR\" NumberOfUnits=\"1\"><Rates>" +
                "<Rate EffectiveDate=\"2024-05-01\" ExpireDate=\"2024-05-02\"><Total AmountAfterTax=\"12000\" DecimalPlaces=\"2\" CurrencyCode=\"EUR\"/></Rate>" +
                "</Rates></RoomRate></RoomRates>" +
                "<GuestCounts><GuestCount AgeQualifyingCode=\"10\" Count=\"2\"/></GuestCounts>" +
                "</RoomStay></RoomStays>" +
                "<ResGlobalInfo><Guarantee><GuaranteesAccepted><GuaranteeAccepted>" +
                "<PaymentCard CardCode=\"VI\" CardNumber=\"4111111111111111\" ExpireDate=\"1226\"><CardHolderName>Ana Silva</CardHolderName></PaymentCard>" +
                "</GuaranteeAccepted></GuaranteesAccepted></Guarantee>" +
                "<Total AmountAfterTax=\"12000\" DecimalPlaces=\"2\" CurrencyCode=\"EUR\"/>" +
                "<HotelReservationIDs><HotelReservationID ResID_Type=\"5\" ResID_Value=\"LD-77\"/></HotelReservationIDs>" +
                "</ResGlobalInfo></HotelReservation></ReservationsList></OTA_ResRetrieveRS>";

            var response = (OTA_ResRetrieveRS)new XmlSerializer(typeof(OTA_ResRetrieveRS)).Deserialize(new StringReader(xml));

            // ReservationsList holds its reservations in a choice array, so the single entry is
            // cast to HotelReservationType.
            var reservation = (HotelReservationType)response.Items.OfType<OTA_ResRetrieveRSReservationsList>().Single().Items.Single();
            Assert.Equal(HotelResStatusType.Commit, reservation.ResStatus);
            var stay = reservation.RoomStays.Single();
            Assert.Equal("DBL", stay.RoomTypes.Single().RoomTypeCode);
            var rate = stay.RoomRates.RoomRate.Single().Rates.Single();
            Assert.True(rate.Total.AmountAfterTaxSpecified);
            Assert.Equal(12000m, rate.Total.AmountAfterTax);
            // Count is read as a string, not as a number.
            Assert.Equal("2", stay.GuestCounts.GuestCount.Single().Count);
            // The guarantee is a choice element, and the payment card arrives as Item with type
            // PaymentCardType.
            var card = Assert.IsType<PaymentCardType>(reservation.ResGlobalInfo.Guarantee.GuaranteesAccepted.Single().Item);
            Assert.Equal("Ana Silva", card.CardHolderName);
            Assert.Equal("1226", card.ExpireDate);
            Assert.Equal("LD-77", reservation.ResGlobalInfo.HotelReservationIDs.Single().ResID_Value);
        }
    }
}
