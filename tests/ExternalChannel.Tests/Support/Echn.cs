using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using DataObjects;

namespace ExternalChannel.Tests.Support
{
    /// <summary>
    /// Builds the ExternalChannelCommunication the service builds (ECHNService.ServiceWork), with
    /// every URL at a channel/PMS listener of the test's own, and the database at the local
    /// PostgreSQL (scripts/db.sh).
    /// </summary>
    public static class Echn
    {
        public const string ConnectionString = "Data Source=ECHN;User ID=WECN;Password=wecn";

        public static ExternalChannelCommunication Create(string baseUrl)
        {
            ConstructorInfo ctor = typeof(ExternalChannelCommunication).GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var echn = (ExternalChannelCommunication)ctor.Invoke(ctor.GetParameters().Select(p => Value(p, baseUrl)).ToArray());
            foreach (MethodInfo set in typeof(ExternalChannelCommunication).GetMethods().Where(m => m.Name.StartsWith("Set") && m.Name.EndsWith("Configuration") && m.Name != "SetDatabaseConfigurations"))
                set.Invoke(echn, set.GetParameters().Select(p => Value(p, baseUrl)).ToArray());
            echn.SetOmnibeesExportTimeout(30000);
            echn.SetExportRequestLogConfigurations(30, 10);
            GeneralConfiguration.ConnectionKeepAliveTime = 60000;
            return echn;
        }

        /// <summary>A setting's value by its parameter's name and type, as App.config gives it.</summary>
        static object Value(ParameterInfo p, string baseUrl)
        {
            string n = p.Name.ToLowerInvariant();
            if (p.ParameterType == typeof(string))
            {
                if (n == "connectionstring" || n == "connstring") return ConnectionString;
                if (n.Contains("url") || n.Contains("interface") || n.StartsWith("cubilis")) return baseUrl.TrimEnd('/') + "/" + p.Name;
                if (n.Contains("server") && n.Contains("email")) return "127.0.0.1";
                if (n.Contains("logfile") || n == "loadfile") return null;
                return "test";
            }
            if (p.ParameterType == typeof(bool)) return false;
            if (p.ParameterType == typeof(int) || p.ParameterType == typeof(double))
            {
                int v = n.Contains("timeout") ? 30000 : n.Contains("delay") ? 0 : n.Contains("retry") ? 1 : n.Contains("port") ? 2525 : 100;
                return p.ParameterType == typeof(int) ? (object)v : (double)v;
            }
            return p.HasDefaultValue ? p.DefaultValue : null;
        }

        static bool _backOfficeMapped;

        /// <summary>
        /// A back-office unit of work (016 Context) on the test database, to seed hotels and
        /// channels as the back office saves them. The back office's mapping is built on the first
        /// call only: GlobalMapping.BuildMapping registers each definition once per process.
        /// </summary>
        public static WebBusiness.Context BackOffice()
        {
            lock (typeof(Echn))
            {
                if (!_backOfficeMapped)
                {
                    WebBusiness.Context.DatabaseConnectionString = ConnectionString;
                    WebBusiness.Data.GlobalMapping.BuildMapping();
                    _backOfficeMapped = true;
                }
            }
            return new WebBusiness.Context();
        }

        /// <summary>Runs one statement on the test database.</summary>
        public static void Execute(string sql, ParameterCollection parameters = null)
        {
            using (var session = Open())
                session.ExecuteCommand(sql, parameters ?? new ParameterCollection());
        }

        /// <summary>Reads the first column of each row.</summary>
        public static List<object> Column(string sql, ParameterCollection parameters = null)
        {
            var values = new List<object>();
            using (var session = Open())
                foreach (System.Data.IDataRecord row in session.BrowseData(sql, parameters ?? new ParameterCollection()))
                    values.Add(row.GetValue(0));
            return values;
        }

        static CNewSession Open()
        {
            var session = new CNewSession();
            session.LoadDirect("ECHN", "WECN", "wecn", false);
            return session;
        }
    }

    /// <summary>
    /// A channel or PMS web service on 127.0.0.1 for one test: records each request and answers
    /// with the reply the test gave for the request's SOAP action or path (its last segment); with
    /// none, 404.
    /// </summary>
    public sealed class ChannelListener : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        public readonly ConcurrentQueue<(string Path, string SoapAction, string Body)> Requests = new ConcurrentQueue<(string, string, string)>();
        public readonly ConcurrentDictionary<string, string> Replies = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string BaseUrl { get; }

        public ChannelListener()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); } catch { return; }
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string action = (ctx.Request.Headers["SOAPAction"] ?? "").Trim('"');
                string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                Requests.Enqueue((ctx.Request.Url.PathAndQuery, action, body));
                string reply;
                if (!(action.Length > 0 && (Replies.TryGetValue(action, out reply) || Replies.TryGetValue(action.Substring(action.LastIndexOf('/') + 1), out reply)))
                    && !Replies.TryGetValue(path.Substring(path.LastIndexOf('/') + 1), out reply))
                    reply = null;
                byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "no reply for " + path + " " + action);
                ctx.Response.StatusCode = reply == null ? 404 : 200;
                ctx.Response.ContentType = reply != null && reply.TrimStart().StartsWith("{") ? "application/json" : "text/xml; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose() { _listener.Close(); }
    }
}
