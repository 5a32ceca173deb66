/*
 * Serializes TripAdvisor Review Express create and cancel requests with Json.NET and checks the
 * exact text. It then reads a result that carries a per-element error, and an opt-in reply.
 */
using System.Linq;
using Newtonsoft.Json;
using TripAdvisorMessages;
using Xunit;

namespace Messages.Tests
{
    // TripAdvisor Review Express messages (015), written and read with Json.NET as
    // CHN_TripAdvisor does.
    public class TripAdvisorReviewExpressTests
    {
        [Fact]
        public void WritesCreateAndCancelRequestsAndReadsTheResults()
        {
            var create = new[] { new ReviewExpressCreateRequest { partner_request_id = "R-1", recipient = "ana@example.org", checkin = "2024-05-01", checkout = "2024-05-03", language = "es", country = "ES", location_id = "123" } };
            // location_id comes first although the initializer sets it last, so the type fixes the
            // order, not the code that fills it.
            Assert.Equal("[{\"location_id\":\"123\",\"partner_request_id\":\"R-1\",\"recipient\":\"ana@example.org\",\"checkin\":\"2024-05-01\",\"checkout\":\"2024-05-03\",\"language\":\"es\",\"country\":\"ES\"}]",
                JsonConvert.SerializeObject(create));
            Assert.Equal("{\"partner_request_ids\":[\"R-1\"]}", JsonConvert.SerializeObject(new ReviewExpressCancelRequest { partner_request_ids = new[] { "R-1" } }));
            // An empty cancel request gives {}, so unset members are left out rather than written
            // as null.
            Assert.Equal("{}", JsonConvert.SerializeObject(new ReviewExpressCancelRequest()));

            var result = JsonConvert.DeserializeObject<ReviewExpressBaseResponse>(
                "{\"elements\":[{\"request_id\":\"T-7\",\"partner_request_id\":\"R-1\",\"status\":\"failed\",\"error\":{\"code\":\"105\",\"message\":\"bad email\",\"type\":\"validation\"}}]}");
            ReviewExpressElementResponse element = result.elements.Single();
            Assert.Equal("T-7", element.request_id);
            Assert.Equal("105", element.error.code);

            var optIn = JsonConvert.DeserializeObject<ReviewExpressOptInResponse>(
                "{\"data\":{\"locations\":[{\"partner_id\":\"H1\",\"tripadvisor_id\":\"123\",\"review_express_opted_in\":\"true\"}]}}");
            ReviewExpressLocation location = optIn.data.locations.Single();
            Assert.Equal("123", location.tripadvisor_id);
            // The opt-in flag stays a string, not a boolean.
            Assert.Equal("true", location.review_express_opted_in);
        }
    }
}
