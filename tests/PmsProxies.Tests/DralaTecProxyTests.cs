/*
 * Checks the generated SOAP proxy WSAlmeVoSrv end to end against a one-shot HttpListener on a free
 * loopback port. A background task takes the single request, keeps its SOAPAction header and body,
 * and answers with AvailabilityReply. Meanwhile the test builds an OTA_HotelAvailGetRQ, calls
 * GetExternalChannelAvailability and waits for the task. It then asserts both how the request was
 * serialized and how the reply was read back into the OTA types.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ExternalChannel.DralaTec;
using Xunit;

namespace PmsProxies.Tests
{
    public class DralaTecProxyTests
    {
        // The reply the PMS server gives to GetExternalChannelAvailability: one room type closed
        // for a week with a minimum stay of two nights and five rooms to sell.
        const string AvailabilityReply =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
            "<GetExternalChannelAvailabilityResponse xmlns=\"http://www.AlmeVo.com/\"><OTA_HotelAvailGetRS>" +
            "<AvailStatusMessages xmlns=\"http://www.opentravel.org/OTA/2003/05\">" +
            "<AvailStatusMessage BookingLimit=\"5\">" +
            "<StatusApplicationControl Start=\"2030-01-07\" End=\"2030-01-13\" InvCode=\"DBL\" RatePlanCode=\"BAR\" />" +
            "<LengthsOfStay ArrivalDateBased=\"true\"><LengthOfStay MinMaxMessageType=\"MinLOS\" Time=\"2\" /></LengthsOfStay>" +
            "<RestrictionStatus Restriction=\"Master\" Status=\"Close\" />" +
            "</AvailStatusMessage></AvailStatusMessages>" +
            "</OTA_HotelAvailGetRS></GetExternalChannelAvailabilityResponse></soap:Body></soap:Envelope>";

        [Fact]
        public async Task AvailabilityCallGoesToThePmsServerAndItsReplyIsRead()
        {
            // The port is found before the listener starts, because HttpListener needs it in its
            // prefix.
            int port = FreePort();
            string soapAction = null, body = null;
            using (var listener = new HttpListener())
            {
                // The prefix is the root, so the listener accepts the .asmx path the proxy posts
                // to.
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                Task server = Task.Run(() =>
                {
                    // GetContext blocks until the proxy's request arrives; only one request is
                    // served.
                    HttpListenerContext ctx = listener.GetContext();
                    soapAction = ctx.Request.Headers["SOAPAction"];
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    byte[] reply = Encoding.UTF8.GetBytes(AvailabilityReply);
                    ctx.Response.ContentType = "text/xml; charset=utf-8";
                    // The reply is sent with its byte length and then closed, so the proxy
                    // receives a complete response.
                    ctx.Response.ContentLength64 = reply.Length;
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                    ctx.Response.Close();
                });

                var service = new WSAlmeVoSrv();
                // The proxy's Url points at the local listener.
                service.Url = "http://127.0.0.1:" + port + "/WSAlmeVoSrv/WSAlmeVo.asmx";
                var request = new OTA_HotelAvailGetRQ();
                request.POS = new[] { new SourceType { RequestorID = new SourceTypeRequestorID { ID = "user", MessagePassword = "secret" } } };
                request.HotelAvailRequests = new[]
                {
                    new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest
                    {
                        HotelAvailRequestIdentifier = "REQ1",
                        DateRange = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestDateRange { Start = new DateTime(2030, 1, 7), End = new DateTime(2030, 1, 13) },
                        HotelRef = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestHotelRef { HotelCode = "H01" },
                        LengthsOfStayCandidates = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates
                        {
                            LengthOfStayCandidate = new[]
                            {
                                new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                                {
                                    // The Specified flags are set so the serializer writes the
                                    // optional MinMaxMessageType and ArrivalDateBased attributes;
                                    // without them the body would lack MinMaxMessageType="MinLOS".
                                    MinMaxMessageTypeSpecified = true,
                                    MinMaxMessageType = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                                    ArrivalDateBasedSpecified = true,
                                    ArrivalDateBased = true
                                }
                            }
                        }
                    }
                };

                // The call blocks while the server task answers on another thread.
                OTA_HotelAvailGetRS response = service.GetExternalChannelAvailability(request);
                // Awaiting the task makes sure soapAction and body were captured before they are
                // checked.
                await server;

                // The SOAPAction header is the namespace plus the method name, in quotes.
                Assert.Equal("\"http://www.AlmeVo.com/GetExternalChannelAvailability\"", soapAction);
                Assert.Contains("<GetExternalChannelAvailability xmlns=\"http://www.AlmeVo.com/\">", body);
                Assert.Contains("<OTA_HotelAvailGetRQ xmlns=\"http://www.opentravel.org/OTA/2003/05\">", body);
                Assert.Contains("HotelCode=\"H01\"", body);
                Assert.Contains("Start=\"2030-01-07\"", body);
                Assert.Contains("MinMaxMessageType=\"MinLOS\"", body);

                // Items can hold elements of several types; OfType picks the status messages, of
                // which exactly one set with one message is expected.
                AvailStatusMessageType message = response.Items.OfType<OTA_HotelAvailGetRSAvailStatusMessages>().Single().AvailStatusMessage.Single();
                Assert.Equal("5", message.BookingLimit);
                Assert.Equal("DBL", message.StatusApplicationControl.InvCode);
                // Dates in the reply are parsed into DateTime values.
                Assert.Equal(new DateTime(2030, 1, 13), message.StatusApplicationControl.End);
                // The Specified flag is set from the attribute's presence in the reply.
                Assert.True(message.LengthsOfStay.ArrivalDateBasedSpecified && message.LengthsOfStay.ArrivalDateBased);
                Assert.Equal(LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS, message.LengthsOfStay.LengthOfStay.Single().MinMaxMessageType);
                Assert.Equal("2", message.LengthsOfStay.LengthOfStay.Single().Time);
                Assert.Equal(AvailStatusMessageTypeRestrictionStatusRestriction.Master, message.RestrictionStatus.Restriction);
                Assert.Equal(AvailabilityStatusType.Close, message.RestrictionStatus.Status);
            }
        }

        /// <summary>
        /// Binds port 0 on loopback so the system assigns a free port, then reads that port and
        /// releases it for the HttpListener.
        /// </summary>
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
