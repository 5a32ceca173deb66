/*
 * Exercises ChannelPriceRequest end to end against a local ChannelListener. A hotel and its
 * channel link are stored through PublicCallHotel, and the listener is primed with a canned
 * channel reply. Each test then checks both the request sent out and the answer handed back. The
 * outbound request must carry the channel's hotel code and user. The answer must come back in the
 * hotel's own code with the caller's transaction identifier. Further tests cover routing to a
 * hotel's own endpoint, a channel error and an unknown hotel.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using OTA_EGDSMessages.OTA_2012A;
using Xunit;

namespace ExternalChannel.Tests
{
    /// <summary>A channel asks for prices (ChannelPriceRequest).</summary>
    public class PriceRequestTests
    {
        /// <summary>
        /// OTA namespace used to find elements in the captured outbound body; the sent XML is
        /// namespace-qualified, so bare local names would match nothing.
        /// </summary>
        static readonly XNamespace Ota = "http://www.opentravel.org/OTA/2003/05";

        /// <summary>The price request as the caller reads it from its client, in the hotel's own codes.</summary>
        static OTA_HotelRatePlanRQ PriceRequest(string hotelCode)
        {
            // Deserializes a fixed request in which only the hotel code varies; its
            // TransactionIdentifier, date range, rate plan, room type and guest count are the
            // values the tests later look for in the outbound body and in the answer.
            return (OTA_HotelRatePlanRQ)new XmlSerializer(typeof(OTA_HotelRatePlanRQ)).Deserialize(new StringReader(@"
<OTA_HotelRatePlanRQ xmlns=""http://www.opentravel.org/OTA/2003/05"" TimeStamp=""2026-03-01T10:00:00"" Version=""1.0"" TransactionIdentifier=""CALLER-1"">
  <RatePlans>
    <RatePlan>
      <DateRange Start=""2026-04-10"" End=""2026-04-12""/>
      <RatePlanCandidates><RatePlanCandidate RatePlanCode=""BAR"" RPH=""1""/></RatePlanCandidates>
      <HotelRef HotelCode=""" + hotelCode + @"""/>
      <TPA_Extensions>
        <RoomTypeCandidates><RoomTypeCandidate RoomTypeCode=""DBL""/></RoomTypeCandidates>
        <GuestCounts><GuestCount AgeQualifyingCode=""10"" Count=""2""/></GuestCounts>
        <TPAChannelType ChannelType=""EGDS""/>
      </TPA_Extensions>
    </RatePlan>
  </RatePlans>
</OTA_HotelRatePlanRQ>"));
        }

        /// <summary>
        /// Builds the channel's SOAP answer with the channel hotel code in both RatePlans and
        /// HotelRef, so the tests can see whether the code maps it back to the hotel's own code.
        /// </summary>
        static string ChannelPrices(string channelHotelCode)
        {
            return @"<?xml version=""1.0"" encoding=""utf-8""?>
<soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/""><soap:Body>
<OTA_HotelRatePlanRS xmlns=""http://www.opentravel.org/OTA/2003/05"" TimeStamp=""2026-03-01T10:00:01"" Version=""1"" TransactionIdentifier=""EGDS-9"">
  <Success/>
  <RatePlans HotelCode=""" + channelHotelCode + @""">
    <RatePlan Start=""2026-04-10"" End=""2026-04-12"" CurrencyCode=""EUR"" RatePlanCode=""BAR"">
      <HotelRef HotelCode=""" + channelHotelCode + @"""/>
      <TPA_Extensions><TPAMapping ID=""AlmeVo""/></TPA_Extensions>
    </RatePlan>
  </RatePlans>
</OTA_HotelRatePlanRS>
</soap:Body></soap:Envelope>";
        }

        [Fact]
        public void AnEgdsPriceRequestGoesToTheChannelInItsHotelCodeAndComesBackInTheHotelsOwn()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.EGDS, EHotelType.AlmeVoPMS, listener.BaseUrl))
            {
                var echn = Echn.Create(listener.BaseUrl);
                // The reply is keyed by the name of the path the code is expected to call, and it
                // speaks in the channel's hotel code so the mapping back is observable.
                listener.Replies["urlEGDSConsultPrices"] = ChannelPrices(hotel.Channel.ChannelHotelCode);

                OTA_HotelRatePlanRS prices = echn.ChannelPriceRequest(hotel.Hotel.HotelCode, EChannelType.EGDS, PriceRequest(hotel.Hotel.HotelCode));

                var sent = Assert.Single(listener.Requests);
                var body = XDocument.Parse(sent.Body);
                Assert.Equal(hotel.Channel.ChannelHotelUser, (string)body.Descendants(Ota + "Username").Single());
                var rq = body.Descendants(Ota + "OTA_HotelRatePlanRQ").Single();
                // StartsWith rather than Equal: the forwarded identifier only has to begin with
                // the caller's value, while the answer must carry it back unchanged.
                Assert.StartsWith("CALLER-1", (string)rq.Attribute("TransactionIdentifier"));
                var plan = rq.Descendants(Ota + "RatePlan").Single();
                Assert.Equal(hotel.Channel.ChannelHotelCode, (string)plan.Element(Ota + "HotelRef").Attribute("HotelCode"));
                Assert.Equal("2026-04-10|2026-04-12", (string)plan.Element(Ota + "DateRange").Attribute("Start") + "|" + (string)plan.Element(Ota + "DateRange").Attribute("End"));
                Assert.Equal("BAR", (string)plan.Descendants(Ota + "RatePlanCandidate").Single().Attribute("RatePlanCode"));
                var extensions = plan.Element(Ota + "TPA_Extensions").Elements().ToArray();
                // Only the room type candidates and guest counts are forwarded, in that order; the
                // caller's TPAChannelType extension must not reach the channel.
                Assert.Equal(new[] { "RoomTypeCandidates", "GuestCounts" }, extensions.Select(e => e.Name.LocalName).ToArray());
                Assert.Equal("DBL", (string)extensions[0].Element(Ota + "RoomTypeCandidate").Attribute("RoomTypeCode"));
                Assert.Equal("2", (string)extensions[1].Element(Ota + "GuestCount").Attribute("Count"));

                // The channel's own identifier in the reply is replaced by the caller's.
                Assert.Equal("CALLER-1", prices.TransactionIdentifier);
                Assert.Contains(prices.Items, i => i is SuccessType);
                var plans = prices.Items.OfType<OTA_HotelRatePlanRSRatePlans>().Single();
                // RatePlans loses the channel hotel code altogether, while the HotelRef is
                // rewritten to the hotel's code and the rate plan gains a TPAChannelType naming
                // the channel type.
                Assert.Null(plans.HotelCode);
                var ratePlan = plans.RatePlan.Single();
                Assert.Equal(hotel.Hotel.HotelCode, ratePlan.HotelRef.HotelCode);
                Assert.Equal("BAR", ratePlan.RatePlanCode);
                Assert.Equal(EChannelType.EGDS, ratePlan.TPA_Extensions.Items.OfType<TPAChannelType>().Single().ChannelType);
            }
        }
        [Fact]
        public void AHotelWithItsOwnEgdsEndpointAndOneWithoutEachGetTheirOwnAnswerInEitherOrder()
        {
            using (var listener = new ChannelListener())
            using (var plain = new PublicCallHotel(EChannelType.EGDS, EHotelType.AlmeVoPMS, listener.BaseUrl))
            using (var own = new PublicCallHotel(EChannelType.EGDS, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ExternalTwoWayEndPoint = listener.BaseUrl + "egdsOwn"))
            {
                var echn = Echn.Create(listener.BaseUrl);
                listener.Replies["urlEGDSConsultPrices"] = ChannelPrices(plain.Channel.ChannelHotelCode);
                // Both replies share one template and differ only in the rate plan code, so each
                // answer shows which endpoint served it.
                listener.Replies["egdsOwn"] = ChannelPrices(own.Channel.ChannelHotelCode).Replace("RatePlanCode=\"BAR\"", "RatePlanCode=\"OWN\"");

                // Plain, own, plain: the second plain call checks that the endpoint chosen for the
                // other hotel is not carried over to the next request.
                foreach (var hotel in new[] { plain, own, plain })
                {
                    OTA_HotelRatePlanRS prices = echn.ChannelPriceRequest(hotel.Hotel.HotelCode, EChannelType.EGDS, PriceRequest(hotel.Hotel.HotelCode));
                    Assert.Equal(hotel == own ? "OWN" : "BAR", prices.Items.OfType<OTA_HotelRatePlanRSRatePlans>().Single().RatePlan.Single().RatePlanCode);
                }
                // The default route is the listener base path plus urlEGDSConsultPrices; a hotel's
                // ExternalTwoWayEndPoint is called as given, with an op query naming the
                // operation.
                Assert.Equal(new[] { "/urlEGDSConsultPrices", "/egdsOwn?op=OTA_HotelRatePlan", "/urlEGDSConsultPrices" }, listener.Requests.Select(r => r.Path).ToArray());
            }
        }

            [Fact]
        public void AChannelErrorIsPassedOnAndAnUnknownHotelGetsNoAnswer()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.EGDS, EHotelType.AlmeVoPMS, listener.BaseUrl))
            {
                var echn = Echn.Create(listener.BaseUrl);
                // The reply swaps Success for an Errors block, so the error path runs with an
                // otherwise normal answer.
                listener.Replies["urlEGDSConsultPrices"] = ChannelPrices(hotel.Channel.ChannelHotelCode).Replace("<Success/>", "<Errors><Error Type=\"3\" Code=\"392\" ShortText=\"Invalid hotel\"/></Errors>");

                // A hotel code with no stored hotel yields null, and nothing is sent.
                Assert.Null(echn.ChannelPriceRequest("NO-SUCH-HOTEL", EChannelType.EGDS, PriceRequest("NO-SUCH-HOTEL")));
                Assert.Empty(listener.Requests);

                OTA_HotelRatePlanRS prices = echn.ChannelPriceRequest(hotel.Hotel.HotelCode, EChannelType.EGDS, PriceRequest(hotel.Hotel.HotelCode));

                Assert.Equal("CALLER-1", prices.TransactionIdentifier);
                // The channel's error is passed through with its code, and the caller's
                // transaction identifier is still set.
                Assert.Equal("392", prices.Items.OfType<ErrorsType>().Single().Error.Single().Code);
                // Unlike the success path, the HotelRef keeps the channel's hotel code: the answer
                // is not mapped back when the channel reports an error.
                Assert.Equal(hotel.Channel.ChannelHotelCode, prices.Items.OfType<OTA_HotelRatePlanRSRatePlans>().Single().RatePlan.Single().HotelRef.HotelCode);
            }
        }
    }
}
