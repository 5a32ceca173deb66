// Stand-in for the servers the service calls over HTTP and cannot reach here: every channel's
// endpoints (Expedia, Booking, SynXis, BookAssist, WebBooking, EGDS, GuestCentric, Pegasus,
// Cubilis, Omnibees, ParityRate, TravelClick, ...) and the three kinds of PMS web service (the
// SOAP PMS server, the cloud PMS, the HTML5 PMS). It is not part of the product.
//
// Usage: mono HttpStandIn.exe PORT REQUESTS_DIR REPLIES_DIR
//
// Listens on http://127.0.0.1:PORT/. Each request is written to REQUESTS_DIR as one file,
// NNNNNN_KEY.txt (NNNNNN counts up from 000001; KEY is the SOAPAction's last part, else the
// path), holding the request line ("METHOD /path?query"), the SOAPAction and Content-Type
// headers, an empty line and the body. The reply is the file in REPLIES_DIR (the tester's input)
// named after, in this order: the SOAPAction, the SOAPAction's last part (after the last '/' or
// '#'), the path with its query, the path, the path's last segment. Names drop the leading '/' and the quotes and turn
// every character other than letters, digits, '.', '-' and '_' into '_' ("/URLExpediaAR" ->
// "URLExpediaAR"); a file with that name and any extension (".xml", ".json") is taken too. It is
// sent with status 200 and a content type guessed from its first character. With no such file,
// the answer is 404 with a text that names what was looked for.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace HttpStandIn
{
    internal class Program
    {
        private static string _requestsDir;
        private static string _repliesDir;
        private static int _count;

        private static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: HttpStandIn.exe PORT REQUESTS_DIR REPLIES_DIR");
                return 2;
            }
            _requestsDir = Path.GetFullPath(args[1]);
            _repliesDir = Path.GetFullPath(args[2]);
            Directory.CreateDirectory(_requestsDir);
            Directory.CreateDirectory(_repliesDir);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("HttpStandIn listening on http://127.0.0.1:{0}/ requests: {1} replies: {2}", args[0], _requestsDir, _repliesDir);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(Handle, context);
            }
        }

        private static void Handle(object state)
        {
            HttpListenerContext context = (HttpListenerContext)state;
            try
            {
                HttpListenerRequest request = context.Request;
                string body;
                using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                    body = reader.ReadToEnd();

                string action = (request.Headers["SOAPAction"] ?? string.Empty).Trim().Trim('"');
                string pathAndQuery = request.Url.PathAndQuery;
                string path = request.Url.AbsolutePath;

                string actionTail = action.Substring(Math.Max(action.LastIndexOf('/'), action.LastIndexOf('#')) + 1);
                string[] keys = new[] { Key(action), Key(actionTail), Key(pathAndQuery), Key(path), Key(path.Substring(path.TrimEnd('/').LastIndexOf('/') + 1)) }
                    .Where(k => k.Length > 0).Distinct().ToArray();

                int number = Interlocked.Increment(ref _count);
                string record = request.HttpMethod + " " + pathAndQuery + "\n"
                    + "SOAPAction: " + (request.Headers["SOAPAction"] ?? string.Empty) + "\n"
                    + "Content-Type: " + (request.ContentType ?? string.Empty) + "\n"
                    + "\n" + body;
                string recordKey = Key(action.Length > 0 ? actionTail : path);
                string recordName = number.ToString("D6") + "_" + (recordKey.Length > 0 ? recordKey : "root") + ".txt";
                File.WriteAllText(Path.Combine(_requestsDir, recordName), record, new UTF8Encoding(false));

                string replyFile = keys.Select(FindReply).FirstOrDefault(f => f != null);
                byte[] reply;
                HttpListenerResponse response = context.Response;
                if (replyFile == null)
                {
                    response.StatusCode = 404;
                    response.ContentType = "text/plain; charset=utf-8";
                    reply = Encoding.UTF8.GetBytes("HttpStandIn: no reply file in " + _repliesDir + " for " + string.Join(", ", keys) + "\n");
                    Console.WriteLine("{0} {1} {2} -> 404 (no reply for {3})", number, request.HttpMethod, pathAndQuery, string.Join(", ", keys));
                }
                else
                {
                    reply = File.ReadAllBytes(replyFile);
                    response.StatusCode = 200;
                    response.ContentType = ContentType(Encoding.UTF8.GetString(reply), request.ContentType);
                    Console.WriteLine("{0} {1} {2} -> 200 {3}", number, request.HttpMethod, pathAndQuery, Path.GetFileName(replyFile));
                }
                response.ContentLength64 = reply.Length;
                response.OutputStream.Write(reply, 0, reply.Length);
                response.OutputStream.Close();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("HttpStandIn: " + ex);
                try
                {
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
                catch
                {
                }
            }
        }

        private static string Key(string text)
        {
            return Regex.Replace(text.TrimStart('/'), "[^A-Za-z0-9._-]", "_");
        }

        private static string FindReply(string key)
        {
            string exact = Path.Combine(_repliesDir, key);
            if (File.Exists(exact))
                return exact;
            return Directory.GetFiles(_repliesDir, key + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        private static string ContentType(string reply, string requestContentType)
        {
            string start = reply.TrimStart('\uFEFF', ' ', '\r', '\n', '\t');
            if (start.StartsWith("<"))
                return (requestContentType ?? string.Empty).Contains("soap+xml") ? "application/soap+xml; charset=utf-8" : "text/xml; charset=utf-8";
            if (start.StartsWith("{") || start.StartsWith("["))
                return "application/json; charset=utf-8";
            return "text/plain; charset=utf-8";
        }
    }
}
