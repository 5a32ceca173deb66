/*
 * Sends a text body by HTTP POST and returns the response body as a string. Callers set
 * ContentType, Timeout, credentials, headers and ProtocolVersion, then call Call. Call builds a
 * fresh HttpWebRequest from those settings, writes the UTF-8 bytes, reads and logs the reply, and
 * reports success only for a non-empty body. The request in flight is held in _runningRequest so
 * Abort can cancel it, and Call clears it when it ends. The constructor changes process-wide
 * ServicePointManager settings, so creating an instance affects every HTTP connection in the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using CommonTraceLog;
using System.IO;
using ExternalChannel.Data;
using System.Net.Security;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class CommunicatorPost : Comunicator
    {
        private HttpWebRequest _runningRequest = null;

        private HttpWebRequest webRequest = null;

        private CommunicationProtocolVersion? _protocolVersion;
        /// <summary>
        /// Write-only. Any non-null value makes Call set HTTP/1.1, whatever the value is; null
        /// leaves the request's default.
        /// </summary>
        public CommunicationProtocolVersion? ProtocolVersion
        {
            set
            {
                _protocolVersion = value;
            }
        }

        /// <summary>
        /// Get and set the list of HTTP Headers to be added to the request
        /// </summary>
        private List<Tuple<String, String>> Headers { get; set; }

        /// <summary>
        /// Get and set the Http Authentication username network credential
        /// </summary>
        public String UserNetworkCredential { get; set; }

        /// <summary>
        /// Get and set the Http Authentication password network credential
        /// </summary>
        public String PasswordNetworkCredential { get; set; }

        /// <summary>
        /// Get and set the Http Connection timeout<para/>
        /// </summary>
        public int? Timeout { get; set; }

        /// <summary>
        /// Set the Network crenential for the HTTP connection
        /// </summary>
        private void SetNetworkCredentials()
        {
            // Credentials are attached only when both user and password are non-empty. If either
            // is missing, the request goes out without them.
            if (!String.IsNullOrEmpty(UserNetworkCredential) && !String.IsNullOrEmpty(PasswordNetworkCredential))
            {
                webRequest.Credentials = new NetworkCredential(UserNetworkCredential, PasswordNetworkCredential);
                GeneralLog.TraceInfo("Credentials user: {0}, Password: {1}", UserNetworkCredential, "****");
            }
        }

        /// <summary>
        /// Add a header to the HTTP header collection
        /// </summary>
        /// <param name="name">HTTP header name</param>
        /// <param name="value">HTTP header value</param>
        public void AddHeaders(String name, String value)
        {
            // The list is created on first use and keeps growing. Headers persist for every later
            // Call on this instance, and a repeated name is added again rather than replaced.
            Headers = Headers ?? new List<Tuple<String, String>>();
            Headers.Add(Tuple.Create(name, value));
        }

        /// <summary>
        /// Set the http headers for the request
        /// </summary>
        private void SetHeaders()
        {
            if (Headers != null && Headers.Any())
            {
                foreach (var header in Headers)
                {
                    // Restricted headers such as Content-Type make WebHeaderCollection.Add throw.
                    // Inside Call, that becomes a failed call with a communication error code.
                    webRequest.Headers.Add(header.Item1, header.Item2);
                }
            }

            if (webRequest.Headers != null)
            {
                GeneralLog.TraceVerbose("Headers");
                // Logs every header now on the request, not only the ones added from Headers.
                foreach (var key in webRequest.Headers.AllKeys.Where(x => !String.IsNullOrEmpty(x)))
                {
                    var value = webRequest.Headers.Get(key);
                    GeneralLog.TraceVerbose(String.Format("{0}: {1}", key, !String.IsNullOrEmpty(value) ? value : String.Empty));
                }
            }
        }

        public CommunicatorPost()
        {
            // Both the keep-alive time and the interval, in milliseconds, come from
            // GeneralConfiguration.ConnectionKeepAliveTime.
            ServicePointManager.SetTcpKeepAlive(true, GeneralConfiguration.ConnectionKeepAliveTime, GeneralConfiguration.ConnectionKeepAliveTime);
            // Allows TLS 1.0, 1.1 and 1.2 for all connections in the process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ContentType = "text/xml";
            // Replaces the process-wide validation callback, so a server certificate is accepted
            // only when there are no SSL policy errors.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Get and set the content type for the communication
        /// </summary>
        public String ContentType { get; set; }

        public override void Abort()
        {
            // Does nothing when no request is in flight.
            if (_runningRequest != null)
                _runningRequest.Abort();
        }

        /// <summary>
        /// Call the URL sending the request in the POST HTTP request
        /// </summary>
        /// <param name="url">URL to call</param>
        /// <param name="requestObj">Request message</param>
        /// <param name="responseStr">HTTP response string</param>
        /// <param name="error">Error information text</param>
        /// <returns>Indicate if the call return OK</returns>
        public virtual bool Call(string url, String requestObj, String messageIdentifier, String messagePosition, out String responseStr, out String error, out ECode errorCode)
        {
            String ret = string.Empty;
            errorCode = ECode.None;
            try
            {
                responseStr = null;
                error = null;

                // The body is trimmed first, and ContentLength is then set from its UTF-8 byte
                // count, not its character count; for example, "é" counts as 2 bytes.
                requestObj = requestObj.Trim();
                var requestEncode = Encoding.UTF8.GetBytes(requestObj);

                webRequest = (HttpWebRequest)WebRequest.Create(url);
                if (_protocolVersion != null)
                    webRequest.ProtocolVersion = HttpVersion.Version11;
                webRequest.Method = "POST";
                webRequest.ContentLength = requestEncode.Length;
                webRequest.ContentType = ContentType;
                // A null or non-positive Timeout keeps the HttpWebRequest default of 100 seconds.
                if (Timeout != null && Timeout > 0)
                    webRequest.Timeout = (int)Timeout;
                webRequest.KeepAlive = true;                

                SetHeaders();
                SetNetworkCredentials();

                GeneralLog.TraceInfo("Credentials user: {0}, Password: {1}", UserNetworkCredential, "****");               
                GeneralLog.TraceInfo("Send to Channel: Message: {0}, Identifier: {1},  Url: {2}, Request.Method: {3}, Request.ContentType: {4}, Request.Timeout: {5},   Request.Message {6}", messagePosition, messageIdentifier, url, webRequest.Method, webRequest.ContentType, webRequest.Timeout.ToString(), requestObj);

                // Recorded before the body is written, so Abort can cancel the upload as well as
                // the wait for the response.
                this._runningRequest = webRequest;
                using (Stream stream = webRequest.GetRequestStream())
                {
                    stream.Write(requestEncode, 0, requestEncode.Length);
                }

                // GetResponse throws WebException for error statuses, so those reach the catch. A
                // non-error status other than 200 returns false, with responseStr null and
                // errorCode None.
                using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        return false;
                    }

                    ret = new StreamReader(response.GetResponseStream()).ReadToEnd();
                    this._runningRequest = null;

                    GeneralLog.TraceInfo("Response from Channel: Message: {0}, Identifier: {1}: Response: {2}", messagePosition, messageIdentifier, ret);
                    responseStr = ret.Trim();
                }
            }
            catch (Exception e)
            {
                // Any failure, including a timeout or an Abort, sets ChannelComunication. The
                // error text joins the exception message and its inner message with a newline.
                errorCode = ECode.ChannelComunication;
                GeneralLog.TraceError("Http Post to : " + url + " fail : ", e);
                error = e.Message + (e.InnerException != null ? "\n" + e.InnerException.Message : String.Empty);
                responseStr = null;
            }
            finally
            {
                _runningRequest = null;
            }
            // Success needs a non-empty trimmed response. A 200 reply whose body is empty or
            // whitespace-only returns false with no error text.
            return !String.IsNullOrEmpty(responseStr);
        }
    }
}
