/*
 * Drives the HTML5 client against LocalListener, a local server that answers each request with a
 * fixed JSON reply and keeps the request's path, headers and body. The tests check that the client
 * addresses its base URL plus the method name. They check that it sends basic credentials, the
 * hotel id and the booking channel id as headers, and writes typed extension items with a $type
 * name. They also check that typed reply items are read back into the WSHTML5Support.Models
 * classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ExternalChannelsCommon;
using WSHTML5Support;
using WSHTML5Support.Models;
using Xunit;

namespace WSCloudSupport.Tests
{
    public class HTML5Tests
    {
        [Fact]
        public void PMSDataIsAskedAsJsonWithTheEntityFilterAndRead()
        {
            using (var listener = new LocalListener(body =>
                "{\"Nomenclatures\":[{\"ID\":\"Company\",\"Items\":[{\"Key\":\"E1\",\"Value\":\"Entity one\"}]}]}", json: true))
            {
                // The listener's URL ends with the asmx name; swapping it for /pms/ gives the base
                // the method name is appended to, as /pms/GetNomenclatures.
                var html5 = new HTML5(listener.Url.Replace("/AlmeVobookingservice.asmx", "/pms/"), "user", "secret", "H1");
                // Company as a category filter and E1 as a channel type filter; the body is
                // expected to carry E1 as a FilterValue.
                var entityFilters = new Dictionary<EEntityFilterType, List<string>>
                {
                    { EEntityFilterType.Category, new List<string> { ((int)ECategoryFilterType.Company).ToString() } },
                    { EEntityFilterType.ChannelType, new List<string> { "E1" } },
                };

                NomenclatureResponse response = html5.GetPMSData(entityFilters, null, NomenclatureID.Entities);

                Assert.Equal("/pms/GetNomenclatures", listener.Paths.Single());
                // Basic authorization is the base64 of user:secret.
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("user:secret")), listener.Headers.Single()["Authorization"]);
                Assert.Equal("H1", listener.Headers.Single()["HotelId"]);
                string request = listener.Bodies.Single();
                // The nomenclature asked for is written as a number in the request JSON.
                Assert.Contains("\"Nomenclature\":3", request);
                Assert.Contains("\"FilterValue\":\"E1\"", request);
                Assert.Equal("Entity one", response.Nomenclatures.Single().Items.Single().Value);
            }
        }

        [Fact]
        public void ExportAvailabilityIsAskedWithItsTypedExtensionsAndItsStatusMessagesRead()
        {
            using (var listener = new LocalListener(body =>
                "{\"Items\":[{\"$type\":\"WSHTML5Support.Models.SuccessType\"},{\"$type\":\"WSHTML5Support.Models.OTA_HotelAvailGetRSAvailStatusMessages\",\"AvailStatusMessage\":[{\"BookingLimit\":\"5\"}]}]}", json: true))
            {
                // Here the suffix is simply removed, so the method path starts at the root.
                var html5 = new HTML5(listener.Url.Replace("/AlmeVobookingservice.asmx", ""), "user", "secret", "H1");
                Guid channel = Guid.NewGuid();
                var request = new OTA_HotelAvailGetRQ
                {
                    HotelAvailRequests = new[] { new OTA_HotelAvailGetRQHotelAvailRequest
                    {
                        // The extension item is held as object, and the request body is expected
                        // to name its class in a $type property.
                        RoomTypeCandidates = new[] { new OTA_HotelAvailGetRQHotelAvailRequestRoomTypeCandidate { RoomTypeCode = "DBL" } },
                        TPA_Extensions = new TPA_ExtensionsType { Items = new object[] { new TPAChannelType { ChannelIdentifier = "C1" } } }
                    } }
                };

                OTA_HotelAvailGetRS response = html5.GetExternalChannelAvailability(channel, request);

                Assert.Equal("/GetExternalChannelAvailability", listener.Paths.Single());
                // The channel Guid travels as the BookingChannelId header.
                Assert.Equal(channel.ToString(), listener.Headers.Single()["BookingChannelId"]);
                Assert.Contains("\"$type\":\"WSHTML5Support.Models.TPAChannelType\"", listener.Bodies.Single());
                // Items keep reply order: item 0 is the SuccessType and item 1 the status
                // messages.
                Assert.Equal("5", Assert.IsType<OTA_HotelAvailGetRSAvailStatusMessages>(response.Items[1]).AvailStatusMessage.Single().BookingLimit);
            }
        }

        [Fact]
        public void BookingAnswerItemsComeBackAsTheirModelTypes()
        {
            using (var listener = new LocalListener(body =>
                "{\"Items\":[{\"$type\":\"WSHTML5Support.Models.SuccessType\"},{\"$type\":\"WSHTML5Support.Models.ErrorsType\",\"Error\":[{\"Code\":\"15\",\"ShortText\":\"Room type closed\"}]}]}", json: true))
            {
                var html5 = new HTML5(listener.Url.Replace("/AlmeVobookingservice.asmx", ""), "user", "secret", "H1");
                Guid channel = Guid.NewGuid();

                // Booking also sends the channel as a header and returns items typed by their
                // $type, here a success followed by an error list.
                OTA_HotelResNotifRS response = html5.Booking(channel, new OTA_HotelResNotifRQ { EchoToken = "E" });

                Assert.Equal(channel.ToString(), listener.Headers.Single()["BookingChannelId"]);
                Assert.IsType<SuccessType>(response.Items[0]);
                Assert.Equal("Room type closed", Assert.IsType<ErrorsType>(response.Items[1]).Error.Single().ShortText);
            }
        }
    }
}
