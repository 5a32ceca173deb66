/*
 * Serves HTTP on a free loopback port from a background thread, so a test can point a client at
 * Url and afterwards inspect what was sent. The constructor reserves a port and starts the
 * listener and its thread. Serve handles one request at a time: it records the request, then
 * replies with the answer function's result, wrapped in a SOAP envelope unless json was set.
 * Dispose stops the listener, which ends the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WSCloudSupport.Tests
{
    /// <summary>
    /// A local HTTP listener on 127.0.0.1 that records each request and answers it with the body
    /// the test chooses for it, inside a SOAP envelope unless it is made for JSON.
    /// </summary>
    public sealed class LocalListener : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Maps each request body to the reply body, and is called once per request on the serving
        /// thread.
        /// </summary>
        private readonly Func<string, string> _answer;
        private readonly Thread _thread;

        /// <summary>
        /// The four lists grow together, one entry per request in arrival order, so one index
        /// across them describes one request.
        /// </summary>
        public List<string> Bodies { get; } = new List<string>();
        public List<string> Actions { get; } = new List<string>();
        public List<System.Collections.Specialized.NameValueCollection> Headers { get; } = new List<System.Collections.Specialized.NameValueCollection>();
        public List<string> Paths { get; } = new List<string>();
        private readonly bool _json;
        public string Url { get; }

        public LocalListener(Func<string, string> answerBody, bool json = false)
        {
            _answer = answerBody;
            _json = json;
            // Port 0 lets the OS pick a free port, and the probe is stopped so HttpListener can
            // bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/AlmeVobookingservice.asmx";
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            // A background thread, so a blocked GetContext does not keep the test process alive.
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose stops the listener, and returning then ends the
                // thread.
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (Bodies)
                {
                    Bodies.Add(body);
                    Actions.Add(context.Request.Headers["SOAPAction"]);
                    Headers.Add(context.Request.Headers);
                    Paths.Add(context.Request.Url.AbsolutePath);
                }
                // In SOAP mode the answer goes inside soap:Body, so the function supplies only the
                // body's content.
                byte[] reply = Encoding.UTF8.GetBytes(_json ? _answer(body) :
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + _answer(body) + "</soap:Body></soap:Envelope>");
                context.Response.ContentType = _json ? "application/json; charset=utf-8" : "text/xml; charset=utf-8";
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.OutputStream.Close();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
