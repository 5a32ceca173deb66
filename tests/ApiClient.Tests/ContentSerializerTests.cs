/*
 * Checks that the JSON serializer from BasicApiContentProvider writes camel-cased property names
 * and, with enums set to strings, the enum's name, then reads that same text back into a Booking
 * with equal values.
 */
using ApiClient.Content;
using Xunit;

namespace ApiClient.Tests
{
    public class ContentSerializerTests
    {
        public enum EState { Pending, Confirmed }

        public class Booking
        {
            public string HotelCode { get; set; }
            public EState State { get; set; }
        }

        [Fact]
        public void JsonSerializerWritesCamelCaseAndReadsItBack()
        {
            var provider = new BasicApiContentProvider();
            var json = provider.Json;
            // The flag is set on the serializer that the provider holds, before AsString is
            // called, which is why State is expected as the name Confirmed.
            json.TreatEnumsAsStrings = true;
            string text = json.AsString(new Booking { HotelCode = "H1", State = EState.Confirmed });
            Assert.Equal("{\"hotelCode\":\"H1\",\"state\":\"Confirmed\"}", text);
            var back = (Booking)json.FromContent(text, typeof(Booking));
            Assert.Equal("H1", back.HotelCode);
            Assert.Equal(EState.Confirmed, back.State);
        }
    }
}
