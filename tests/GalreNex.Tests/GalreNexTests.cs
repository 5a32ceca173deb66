/*
 * Exercises the GalreNex helper library: string encryption and hashing, country and currency
 * lookups, Guid to hex conversion, JSON round trips through data contracts, and the proxy wrapper
 * that ends a WCF communication object. Channel is a fake communication object that records
 * whether it was closed or aborted and can be told to throw from Close, so the proxy's ending path
 * can be observed without a real service.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using GalreNex.Proxy;
using GalreNex.Web;
using Xunit;

namespace GalreNex.Tests
{
    public class GalreNexTests
    {
        [Fact]
        public void CryptStringsReadBackWithTheirKey()
        {
            var secret = new CryptString();
            // The plain text holds a non-ASCII character, so the round trip also checks the text
            // encoding used around the cipher.
            secret.SetPlain("pässword 1", "key12345XYZ");
            Assert.NotEqual("pässword 1", secret.Value);
            Assert.Equal("pässword 1", secret.GetPlain("key12345XYZ"));
            // Only the first eight characters of the key count.
            Assert.Equal("pässword 1", CryptString.Decrypt(secret.Value, "key12345"));

            var aes = new AesCryptString();
            aes.SetPlain("pässword 2", "another key");
            Assert.Equal("pässword 2", AesCryptString.Decrypt(aes.Value, "another key"));
            // The expected digest is a fixed hex string, so any change to how EncodeString hashes
            // or formats its output breaks this line.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", SimpleCryptString.EncodeString("abc"));
        }

        [Fact]
        public void CountriesAreFoundByTheirIsoCodes()
        {
            Country spain = Country.GetCountryByCode("ES");
            Assert.Equal("ESP", spain.ThreeLetterISOCountryCode);
            Assert.Equal("724", spain.NumericCode);
            // Assert.Same shows that lookups hand out one shared instance per country, whichever
            // code form is used.
            Assert.Same(spain, Country.GetCountryByCode("ESP"));
            Assert.Same(spain, Country.GetCountryByNumericCode("724"));
            // An unknown code gives null rather than throwing.
            Assert.Null(Country.GetCountryByTwoLetterCode("QQ"));
        }

        [Fact]
        public void CurrenciesAreFoundByLetterAndNumber()
        {
            Currency euro = Currency.GetCurrencyByLetter("EUR");
            Assert.Equal("978", euro.NumericCode);
            Assert.Equal("€", euro.Symbol);
            Assert.Same(euro, Currency.GetCurrencyByNumber("978"));
            // Clone's result must compare equal to the original.
            Assert.Equal(euro, euro.Clone());
            Assert.Equal("Euro", euro.ToString());
        }

        [Fact]
        public void GuidsGoToOracleHexAndBack()
        {
            Guid id = new Guid("00112233-4455-6677-8899-aabbccddeeff");
            // The first three groups come out byte-reversed, as in Guid.ToByteArray, and the last
            // eight bytes unchanged: 00112233 becomes 33221100, 4455 becomes 5544 and 6677 becomes
            // 7766, all in upper case.
            Assert.Equal("33221100554477668899AABBCCDDEEFF", id.ToHex());
            // GuidStringNToOracle accepts the hyphenated form that ToString produces and yields
            // the same hex.
            Assert.Equal(id.ToHex(), id.ToString().GuidStringNToOracle());
            Assert.Equal(id, id.ToHex().ToGuid());
            Assert.Equal(id, id.ToDbString().ToDbGuid());
        }

        [DataContract]
        public class Room
        {
            [DataMember] public string Code { get; set; }
            [DataMember] public int Beds { get; set; }
        }

        [Fact]
        public void ObjectsGoToJsonAndBack()
        {
            string json = new Room { Code = "D1", Beds = 2 }.ToJSON(null);
            // Members come out in alphabetical order, Beds before Code, even though Code is
            // declared first.
            Assert.Equal("{\"Beds\":2,\"Code\":\"D1\"}", json);
            Room back = json.FromJSON<Room>(null);
            Assert.Equal("D1", back.Code);
            Assert.Equal(2, back.Beds);
            // Truncated JSON surfaces as ApplicationException rather than as a serializer
            // exception.
            Assert.Throws<ApplicationException>(() => "{\"Beds\":".FromJSON<Room>(null));
        }

        /// <summary>
        /// Test double for a WCF channel: Ended records whether Close or Abort ended it, and
        /// CloseFails makes Close throw.
        /// </summary>
        class Channel : ICommunicationObject
        {
            public CommunicationState State { get; set; }
            public bool CloseFails;
            public string Ended;
            public void Abort() { Ended = "abort"; State = CommunicationState.Closed; }
            public void Close() { if (CloseFails) throw new CommunicationException("gone"); Ended = "close"; State = CommunicationState.Closed; }
            public void Close(TimeSpan timeout) { Close(); }
            public IAsyncResult BeginClose(AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public IAsyncResult BeginClose(TimeSpan timeout, AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public void EndClose(IAsyncResult result) { }
            public void Open() { State = CommunicationState.Opened; }
            public void Open(TimeSpan timeout) { Open(); }
            public IAsyncResult BeginOpen(AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public IAsyncResult BeginOpen(TimeSpan timeout, AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public void EndOpen(IAsyncResult result) { }
#pragma warning disable 67
            /// <summary>
            /// The interface requires these events, but nothing raises them, so warning 67 (event
            /// never used) is silenced around them.
            /// </summary>
            public event EventHandler Closed, Closing, Faulted, Opened, Opening;
#pragma warning restore 67
        }

        [Fact]
        public void AProxyClosesWhenDoneAndAbortsWhenFaultedOrCloseFails()
        {
            var ok = new Channel { State = CommunicationState.Opened };
            Channel disposed = null;
            using (var p = ok.NewProxy())
            {
                // The handler's argument carries the wrapped channel, which is checked below with
                // Assert.Same.
                p.Disposed += (s, e) => disposed = e.Proxy;
                Assert.True(p.Ready);
            }
            Assert.Equal("close", ok.Ended);
            Assert.Same(ok, disposed);

            var faulted = new Channel { State = CommunicationState.Faulted };
            // A faulted channel cannot be closed cleanly, so disposing the proxy must abort it.
            using (faulted.NewProxy()) { }
            Assert.Equal("abort", faulted.Ended);

            var failing = new Channel { State = CommunicationState.Opened, CloseFails = true };
            // Close throws here, and the proxy must still end the channel by aborting it instead
            // of letting the exception escape the using block.
            using (failing.WsProxy()) { }
            Assert.Equal("abort", failing.Ended);
        }
    }
}
