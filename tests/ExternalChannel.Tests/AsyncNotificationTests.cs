/*
 * Exercises the service's two asynchronous entry points against the database and a local listener.
 * Reservation requests are built by deserializing a templated OTA_HotelResNotifRQ body and
 * wrapping it with a reply address. The tests then read the twnh_arrq queue to check what was
 * stored and that nothing was sent out. Acknowledgements need an export process and message seeded
 * first by SentMessage. They are then posted as success or error, and only a later
 * CheckChannelNotification pass settles the processes, so that call must come after the
 * notifications are recorded.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using TravelClickMessages;
using Xunit;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// A channel's asynchronous reservation request or export notification
    /// (ChannelAsyncReservationRequest, ChannelAsyncExportNotification).
    /// </summary>
    public class AsyncNotificationTests
    {
        /// <summary>
        /// A fresh XmlSerializer for T reads the whole string as one T element in the namespace T's
        /// serializer expects. Any mismatch makes Deserialize throw InvalidOperationException
        /// rather than return null.
        /// </summary>
        static T Read<T>(string xml)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
        }

        /// <summary>The channel's message as its web service hands it on: the OTA body with the reply address of its header.</summary>
        static TravelClickRequest Request(string echoToken, string channelHotelCode, string bookingId, string replyTo)
        {
            // The arguments are spliced into attribute values unescaped, so they must not contain
            // quotes, '<' or '&'. Only the echo token, the booking's UniqueID and the hotel code
            // vary; the stay and creation times are fixed.
            var rq = Read<OTA_HotelResNotifRQ>(@"<OTA_HotelResNotifRQ xmlns=""http://www.opentravel.org/OTA/2003/05"" EchoToken=""" + echoToken + @""" Version=""1.003"">
  <HotelReservations>
    <HotelReservation CreateDateTime=""2026-03-01T10:00:00"">
      <UniqueID Type=""14"" ID=""" + bookingId + @"""/>
      <RoomStays>
        <RoomStay>
          <TimeSpan Start=""2026-04-10"" End=""2026-04-12""/>
          <BasicPropertyInfo HotelCode=""" + channelHotelCode + @"""/>
        </RoomStay>
      </RoomStays>
    </HotelReservation>
  </HotelReservations>
</OTA_HotelResNotifRQ>");
            // The reply address travels in the wrapper's ReplyTo header, apart from the OTA body;
            // the first test checks that it lands in chmg_reply.
            return new TravelClickRequest { OTA_HotelResNotifRQ = rq, ReplyTo = new EndpointReferenceType { Address = new AttributedURIType { Value = replyTo } } };
        }

        /// <summary>
        /// With ReservationAsyncPush on, the call returns null and only queues the request. One
        /// twnh_arrq row keeps the echo token as chmg_iden, the reply address, state 0 and no
        /// arrq_ding, and the listener receives nothing.
        /// </summary>
        [Fact]
        public void AnAsyncReservationRequestIsQueuedForTheHotelWithItsReplyAddress()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.TravelClick, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ReservationAsyncPush = true))
            {
                // Derived from the hotel's code so the queued row can be matched to this hotel's
                // token.
                string token = "ECHO-" + hotel.Hotel.HotelCode;

                object reply = Echn.Create(listener.BaseUrl).ChannelAsyncReservationRequest(EChannelType.TravelClick,
                    Request(token, hotel.Channel.ChannelHotelCode, "TC-1", listener.BaseUrl + "reply"));

                Assert.Null(reply);
                // The columns are joined into one string per row, so a single Equal checks every
                // value and the row count at once. coalesce turns a null arrq_ding into '-'. For
                // token ECHO-H1 and base B the expected row is 'ECHO-H1|Breply|0|-'.
                var row = Echn.Column("select chmg_iden || '|' || chmg_reply || '|' || arrq_stat || '|' || coalesce(to_char(arrq_ding, 'YYYY'), '-') from twnh_arrq where echh_id = :id", hotel.IdParameter());
                Assert.Equal(new object[] { token + "|" + listener.BaseUrl + "reply|0|-" }, row.ToArray());
                // arrq_rreq holds the OTA body as XML; reading it back with the same serializer
                // shows the booking id TC-1 survived storage.
                string stored = (string)Echn.Column("select arrq_rreq from twnh_arrq where echh_id = :id", hotel.IdParameter()).Single();
                var queued = Read<OTA_HotelResNotifRQ>(stored);
                Assert.Equal("TC-1", queued.HotelReservations.HotelReservation.Single().UniqueID.Single().ID);
                // The request was only queued, so the reply address must not have been called yet.
                Assert.Empty(listener.Requests);
            }
        }
            /// <summary>
            /// Two refusals share one setup, and both surface as ChannelCommunicationException. A
            /// known hotel with async push off gets 'Invalid operation for this hotel'. An unknown
            /// channel hotel code gets 'Hotel not found'.
            /// </summary>
            [Fact]
        public void AnAsyncReservationRequestForAHotelWithoutAsyncPushIsRefusedAndNotQueued()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.TravelClick, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ReservationAsyncPush = false))
            {
                var echn = Echn.Create(listener.BaseUrl);

                var refused = Assert.Throws<ExternalChannel.CHNExceptions.ChannelCommunicationException>(() => echn.ChannelAsyncReservationRequest(EChannelType.TravelClick,
                    Request("E1", hotel.Channel.ChannelHotelCode, "TC-2", listener.BaseUrl + "reply")));
                var unknown = Assert.Throws<ExternalChannel.CHNExceptions.ChannelCommunicationException>(() => echn.ChannelAsyncReservationRequest(EChannelType.TravelClick,
                    Request("E2", "NO-SUCH-HOTEL", "TC-3", listener.BaseUrl + "reply")));

                Assert.Equal("Invalid operation for this hotel", refused.Message);
                Assert.Equal("Hotel not found", unknown.Message);
                // No row under this hotel's id shows the refused request was not queued.
                Assert.Empty(Echn.Column("select arrq_id from twnh_arrq where echh_id = :id", hotel.IdParameter()));
            }
        }

        /// <summary>
        /// With no errors, Items holds a single SuccessType. Any errors go together into one
        /// ErrorsType, so the two shapes never mix in one acknowledgement.
        /// </summary>
        static MessageAcknowledgementType Acknowledgement(string echoToken, params ErrorType[] errors)
        {
            return new MessageAcknowledgementType { EchoToken = echoToken, Items = errors.Length == 0 ? new object[] { new SuccessType() } : new object[] { new ErrorsType { Error = errors } } };
        }

        /// <summary>An export process with one message sent to the channel, as the export job leaves it.</summary>
        static Guid SentMessage(PublicCallHotel hotel, string messageId)
        {
            // Writes the minimum rows the notification pass reads: a twnh_exch process in state 0
            // for the hotel, and one twnh_exmg message in state 0 whose chmg_iden the
            // acknowledgement's EchoToken repeats.
            Guid process = Guid.NewGuid();
            Echn.Execute("insert into twnh_exch (exch_id, echh_id, exch_dutc, exch_stat, exch_avail) values (:id, :echh, :dutc, 0, '1')",
                PublicCallHotel.P("id", process).Add("echh", hotel.Id.ToByteArray()).Add("dutc", DateTime.UtcNow));
            Echn.Execute("insert into twnh_exmg (exmg_id, chmg_iden, exch_id, exmg_dutc, exmg_stat) values (:id, :iden, :exch, :dutc, 0)",
                PublicCallHotel.P("id", Guid.NewGuid()).Add("iden", messageId).Add("exch", process.ToByteArray()).Add("dutc", DateTime.UtcNow));
            return process;
        }

        /// <summary>
        /// A success is recorded with exco_chst 0 and an empty error text. An error is recorded
        /// with exco_chst 2 and 'code: text' in exco_cher. Both stay at exco_stat 0 until
        /// CheckChannelNotification moves their processes to 1 and 2.
        /// </summary>
        [Fact]
        public void AChannelsAcknowledgementIsRecordedAndConfirmsTheExportMessageItAnswers()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.TravelClick, EHotelType.AlmeVoPMS, listener.BaseUrl))
            {
                // Two identifiers per hotel: OK- is acknowledged as a success, KO- with one error.
                string ok = "OK-" + hotel.Hotel.HotelCode, ko = "KO-" + hotel.Hotel.HotelCode;
                Guid okProcess = SentMessage(hotel, ok), koProcess = SentMessage(hotel, ko);
                var echn = Echn.Create(listener.BaseUrl);
                try
                {
                    Assert.Null(echn.ChannelAsyncExportNotification(EChannelType.TravelClick, Acknowledgement(ok)));
                    Assert.Null(echn.ChannelAsyncExportNotification(EChannelType.TravelClick, Acknowledgement(ko, new ErrorType { Code = "450", Value = "Invalid rate" })));

                    // Ordering by chmg_iden puts 'KO-' before 'OK-', which fixes the order of the
                    // expected array.
                    var recorded = Echn.Column("select chmg_iden || '|' || exco_chst || '|' || exco_stat || '|' || coalesce(exco_cher, '') from twnh_exco where chmg_iden in (:ok, :ko) order by chmg_iden",
                        DataObjects.ParameterCollection.Set("ok", ok).Add("ko", ko));
                    Assert.Equal(new object[] { ko + "|2|0|450: Invalid rate", ok + "|0|0|" }, recorded.ToArray());

                    // The service's pass over the channels' notifications then settles the messages.
                    echn.CheckChannelNotification(DateTime.Now);

                    // Convert.ToInt32 evens out whatever numeric type the provider returns, so the
                    // comparison is with a plain int.
                    Assert.Equal(new object[] { 1 }, Echn.Column("select exch_stat from twnh_exch where exch_id = :id", PublicCallHotel.P("id", okProcess)).Select(Convert.ToInt32).Cast<object>().ToArray());
                    Assert.Equal(new object[] { 2 }, Echn.Column("select exch_stat from twnh_exch where exch_id = :id", PublicCallHotel.P("id", koProcess)).Select(Convert.ToInt32).Cast<object>().ToArray());
                }
                finally
                {
                    // These rows were inserted here by SQL, so they are deleted here, child tables
                    // first, even when an assertion fails.
                    Echn.Execute("delete from twnh_exco where chmg_iden in (:ok, :ko)", DataObjects.ParameterCollection.Set("ok", ok).Add("ko", ko));
                    Echn.Execute("delete from twnh_exmg where chmg_iden in (:ok, :ko)", DataObjects.ParameterCollection.Set("ok", ok).Add("ko", ko));
                    Echn.Execute("delete from twnh_exch where echh_id = :id", hotel.IdParameter());
                }
            }
        }
    }
}
