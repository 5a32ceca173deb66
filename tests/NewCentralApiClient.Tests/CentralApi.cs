/*
 * Fake central API for client tests: a background thread serves each HTTP request on a loopback
 * port, logs it to Requests and replies with the status and JSON that the test's callback returns
 * for the path. Dispose stops the listener, which ends the serving thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NewCentralApiClient.Tests
{
    /// <summary>
    /// The central API on 127.0.0.1: records each request (method, path, Authorization, body) and
    /// answers it with the status and JSON the test gives for its path.
    /// </summary>
    sealed class CentralApi : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly Func<string, Tuple<int, string>> _answer;
        public readonly List<string[]> Requests = new List<string[]>();
        public string Url { get; }

        public CentralApi(Func<string, Tuple<int, string>> answer)
        {
            _answer = answer;
            // Binding a TcpListener to port 0 lets the system pick a free port, which is released
            // at once so HttpListener can take it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/central";
            // The prefix is the root, so every path on the port is served, not only those under
            // /central.
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext c;
                // GetContext throws once the listener is stopped, which ends the loop and the
                // thread.
                try { c = _listener.GetContext(); }
                catch (Exception) { return; }
                string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string path = c.Request.Url.AbsolutePath;
                // Each entry holds the method, path, Authorization (null when absent) and body;
                // the list is locked because it is read from outside this thread.
                lock (Requests) Requests.Add(new[] { c.Request.HttpMethod, path, c.Request.Headers["Authorization"], body });
                Tuple<int, string> a = _answer(path);
                byte[] reply = Encoding.UTF8.GetBytes(a.Item2);
                c.Response.StatusCode = a.Item1;
                c.Response.ContentType = "application/json; charset=utf-8";
                // The length is set before writing, and closing the output stream sends the
                // response.
                c.Response.ContentLength64 = reply.Length;
                c.Response.OutputStream.Write(reply, 0, reply.Length);
                c.Response.OutputStream.Close();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
