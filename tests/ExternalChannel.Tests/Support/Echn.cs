using System;
using System.Collections.Generic;
using System.Diagnostics;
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
                if (n == "urltravelclickresponsereservationaction") return "/HTNG2011B_SubmitRequest"; // an action suffix, not a URL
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
    /// The channels' and PMS web services' stand-in (stubs/HttpStandIn) on 127.0.0.1 for one test,
    /// as the service meets it: `Replies[key] = body` puts the reply file the stand-in answers with
    /// for that SOAP action or path (its last segment); `Requests` reads back every request it
    /// recorded, in order.
    /// </summary>
    public sealed class ChannelListener : IDisposable
    {
        static readonly string Exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "../../../../../stubs/HttpStandIn/bin/Debug/net48/HttpStandIn.exe"));
        readonly Process _standIn;
        readonly string _requests;
        public ReplyFolder Replies { get; }
        public string BaseUrl { get; }

        public ChannelListener()
        {
            string dir = Path.Combine(Path.GetTempPath(), "echn-standin-" + Guid.NewGuid().ToString("N"));
            _requests = Path.Combine(dir, "requests");
            Replies = new ReplyFolder(Path.Combine(dir, "replies"));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _standIn = Process.Start(new ProcessStartInfo("mono", "\"" + Exe + "\" " + port + " \"" + _requests + "\" \"" + Replies.Folder + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            _standIn.BeginOutputReadLine();
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        public IEnumerable<(string Path, string SoapAction, string Body)> Requests
        {
            get
            {
                if (!Directory.Exists(_requests)) return new (string, string, string)[0];
                return Directory.GetFiles(_requests).OrderBy(f => f, StringComparer.Ordinal).Select(f =>
                {
                    string text = File.ReadAllText(f);
                    string[] head = text.Substring(0, text.IndexOf("\n\n", StringComparison.Ordinal)).Split('\n');
                    return (head[0].Substring(head[0].IndexOf(' ') + 1), head[1].Substring("SOAPAction: ".Length).Trim('"'), text.Substring(text.IndexOf("\n\n", StringComparison.Ordinal) + 2));
                }).ToList();
            }
        }

        public void Dispose()
        {
            try { _standIn.Kill(); } catch (InvalidOperationException) { }
            _standIn.Dispose();
        }

        /// <summary>The stand-in's reply folder: one file a reply, named after its key.</summary>
        public sealed class ReplyFolder
        {
            public string Folder { get; }
            public ReplyFolder(string folder) { Folder = folder; Directory.CreateDirectory(folder); }
            public string this[string key] { set { File.WriteAllText(Path.Combine(Folder, System.Text.RegularExpressions.Regex.Replace(key.TrimStart('/'), "[^A-Za-z0-9._-]", "_")), value, new UTF8Encoding(false)); } }
            public void Clear() { foreach (string f in Directory.GetFiles(Folder)) File.Delete(f); }
        }
    }
}
