/*
 * Builds and sends one HTTP call for an API client. Fluent setters collect the method, path, query
 * parameters, headers, body, expected response format and timeout. Each execute method first runs
 * InternalPreCall, which creates an HttpClient, lets the client's authentication add its header
 * and calls Prepare to turn the collected state into RequestMessage. After sending,
 * InternalReceiveResponse stores ResponseMessage for authentication post-processing and for
 * serializer choice, and the call clears it when it ends. Execute and ExecuteAsync throw on any
 * status other than 200, while SafeExecute and SafeExecuteAsync return the status with either a
 * value or a failure value.
 */
using ApiClient.Content;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using System.Threading.Tasks;
using System.Threading;

namespace ApiClient.Clients
{
    public class HttpApiRequest: IApiRequest
    {
        public HttpApiRequest(IApiClient client, string method)
        {
            Client = client;
            // Query parameters live as a string dictionary inside ApiContent with the url-encoded
            // serializer, so Prepare can render them as the query string; the Parameters property
            // casts this payload back to the dictionary.
            ParametersContent = 
                new ApiContent
                    {
                        ContentProvider = Client.ContentProvider.FromUrlEncoded,
                        Payload = new Dictionary<string, string>()
                    };

            Method = method;
            // Calls wait up to 15 minutes unless SetTimeout overrides this; the value is copied
            // onto the HttpClient in InternalPreCall.
            Timeout = TimeSpan.FromMinutes(15);
            Headers = new Dictionary<string, string>();
        }

        public string Method { get; }
        public Dictionary<string, string> Headers { get; }
        public TimeSpan Timeout { get; set; }
        public string Host { get; set; }
        public HttpRequestMessage RequestMessage { get; private set; }
        public HttpResponseMessage ResponseMessage { get; private set; }
        public IApiClient Client { get; }
        public string Resource { get; private set; }
        protected ApiContent BodyContent { get; private set; }
        public object Body => BodyContent?.Payload;
        public Dictionary<string, string> Parameters => (Dictionary<string,string>)ParametersContent.Payload;
        protected ApiContent ParametersContent { get; }
        protected AuthenticationHeaderValue AuthenticationHeader { get; set; }
        protected bool InformHostOfExectedContent { get; private set; }
        protected ApiContent ExpectedContent { get; private set; }

        public IApiRequest SetResource(string resource)
        {
            Resource = resource;
            return this;
        }

        public IApiRequest SetBody(object body, IApiContentSerializer contentProvider)
        {
            BodyContent = new ApiContent { Payload = body, ContentProvider = contentProvider };
            return this;
        }

        public IApiRequest SetHost(string host)
        {
            Host = host;
            return this;
        }

        public IApiRequest SetParameter(string key, string value)
        {
            // A repeated key replaces the earlier value, so each parameter name appears at most
            // once in the query.
            Parameters[key] = value;
            return this;
        }

        public IApiRequest SetHeader(string key, string value)
        {
            // A repeated key replaces the earlier value; the entries are copied onto the message
            // only when Prepare runs.
            Headers[key] = value;
            return this;
        }

        public IApiRequest SetAuthentication(string scheme, string value)
        {
            // Only stored here; InternalPreCall puts it on the message after Prepare has built
            // that message.
            AuthenticationHeader = new AuthenticationHeaderValue(scheme, value);
            return this;
        }

        public IApiRequest SetExpected(IApiContentSerializer contentProvider, bool informHost)
        {
            // A serializer given here also decides how the response is read in GetSerializer;
            // informHost adds an Accept header with its Mime in Prepare.
            ExpectedContent = new ApiContent { ContentProvider = contentProvider };
            InformHostOfExectedContent = informHost;
            return this;
        }

        public IApiRequest SetTimeout(double timeout)
        {
            // The argument is in milliseconds, so 30000 gives a 30-second limit.
            Timeout = TimeSpan.FromMilliseconds(timeout);
            return this;
        }

        /// <summary>
        /// Runs at most once, during the next call's InternalPreCall, and is cleared afterwards.
        /// </summary>
        private Action<ApiClientCallInformation> beforeCallInspector;
        public IApiRequest SetBeforeCallInspector(Action<ApiClientCallInformation> inspector)
        {
            beforeCallInspector = inspector;
            return this;
        }

        /// <summary>
        /// Builds a fresh message from the collected state on each call and stores it in
        /// RequestMessage; the returned information carries its URI and headers for the inspector.
        /// </summary>
        protected virtual ApiClientCallInformation Prepare()
        {
            HttpRequestMessage request = new HttpRequestMessage();
            // The verb is upper-cased, so "get" is sent as "GET".
            request.Method = new HttpMethod(Method.ToUpper());
            UriBuilder uriBuilder = new UriBuilder(Client.BaseUrl);
            if (!string.IsNullOrEmpty(Resource))
            {
                // The resource is joined with exactly one slash: a BaseUrl path "/api/" plus
                // "/users" gives "/api/users", and "/api" plus "users" gives the same.
                uriBuilder.Path += uriBuilder.Path.EndsWith("/")
                                        ? Resource.TrimStart('/')
                                        : "/" + Resource.TrimStart('/');
            }

            if (Parameters.Any())
            {
                // Assigning Query replaces any query string already present in BaseUrl.
                uriBuilder.Query = ParametersContent.ContentProvider.AsString(ParametersContent.Payload);
            }

            request.RequestUri = new Uri(uriBuilder.ToString(), UriKind.RelativeOrAbsolute);
            if (!string.IsNullOrEmpty(Host))
            {
                request.Headers.Host = Host;
            }

            if (Body != null)
            {
                // The body serializer's AsContent result is cast to HttpContent before being
                // attached.
                request.Content = (HttpContent)BodyContent.ContentProvider.AsContent(BodyContent.Payload);
            }

            if (InformHostOfExectedContent)
            {
                if (ExpectedContent != null)
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(ExpectedContent.ContentProvider.Mime));
                }
                else
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
            }

            if (Headers.Count > 0)
            {
                foreach (var header in Headers)
                    request.Headers.Add(header.Key, header.Value);
            }

            this.RequestMessage = request;
            return new ApiClientCallInformation(request.RequestUri, request.Headers);
        }

        protected virtual HttpClient CreateClient()
        {
            return new HttpClient();
        }

        /// <summary>
        /// Order matters: authentication PreProcess runs before Prepare, so a SetAuthentication
        /// call it makes, as OAuthentication does, is stored before the message exists and is then
        /// applied to it.
        /// </summary>
        private HttpClient InternalPreCall()
        {
            var client = CreateClient();
            // Stops HttpClient from sending "Expect: 100-continue", so a request body goes out
            // together with the headers.
            client.DefaultRequestHeaders.ExpectContinue = false;
            client.Timeout = this.Timeout;
            Client.Authentication?.PreProcess(this);
            var callInformation = this.Prepare();
            if (beforeCallInspector != null)
            {
                // Any exception from the inspector is swallowed, so it can never stop the call.
                try
                {
                    beforeCallInspector(callInformation);
                }
                catch
                {
                }

                beforeCallInspector = null;
            }

            // Applied after the inspector has run, so the inspector's call information is produced
            // before the Authorization header is set.
            if (AuthenticationHeader != null)
                RequestMessage.Headers.Authorization = AuthenticationHeader;

            return client;
        }

        protected virtual void InternalReceiveResponse(HttpResponseMessage response)
        {
            // ResponseMessage must be set first, because PostProcess, GetSerializer and
            // ProcessAsError read it.
            ResponseMessage = response;
            Client.Authentication?.PostProcess(this);
        }

        private IApiContentSerializer GetSerializer()
        {
            // An expected serializer takes priority; otherwise one is looked up by the response
            // Content-Type media type, for example "application/json".
            var serializer = ExpectedContent?.ContentProvider ??
                Client.ContentProvider.GetSerializer(ResponseMessage.Content?.Headers?.ContentType?.MediaType);

            return serializer;
        }

        protected virtual Exception ProcessAsError()
        {
            // The response body is read as text through the Generic serializer and carried in the
            // exception; a 400 gives the message "Call FAILED [BadRequest]".
            var ret = Client.ContentProvider.Generic.FromContent(ResponseMessage.Content, null)?.ToString();
            string endPoint = RequestMessage.RequestUri.ToString();
            string message = $"Call FAILED [{ResponseMessage.StatusCode}]";
            switch (ResponseMessage.StatusCode)
            {
                // Only 404 and 401 get dedicated exception types; every other non-200 status
                // becomes a plain ApiClientException.
                case System.Net.HttpStatusCode.NotFound: return new ApiClientNotFoundException(message, endPoint, ret);
                case System.Net.HttpStatusCode.Unauthorized: return new ApiClientUnauthorizedException(message, endPoint, ret);
                default:
                    return new ApiClientException(message, endPoint, ret);
            }
        }

        public virtual async Task<T> ExecuteAsync<T>(CancellationToken cancellationToken)
        {
            using (var client = InternalPreCall())
            {
                using (var response = await client.SendAsync(RequestMessage, cancellationToken).ConfigureAwait(false))
                {
                    try
                    {
                        InternalReceiveResponse(response);

                        // Only 200 counts as success, so a 201 or 204 reaches ProcessAsError and
                        // throws.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            if (response.Content != null)
                            {
                                var serializer = GetSerializer();
                                var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                                var resultValue = (T)serializer.FromStream(stream, typeof(T));
                                return resultValue;
                            }
                        }
                        else
                            throw ProcessAsError();
                    }
                    finally
                    {
                        ResponseMessage = null;
                    }
                }
            }

            // Reached when the status is 200 but there is no content, giving the default of T.
            return default(T);
        }

        public T Execute<T>(CancellationToken cancellationToken)
        {
            using (var client = InternalPreCall())
            {
                // Blocks the calling thread until the send completes.
                var response =
                    client.SendAsync(RequestMessage, cancellationToken)
                        .ContinueWith(x => x.Result)
                        .Result;
                try
                {
                    InternalReceiveResponse(response);
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        if (response.Content != null)
                        {
                            var serializer = GetSerializer();
                            var stream = response.Content.ReadAsStreamAsync().ContinueWith(x => x.Result).Result;
                            var resultValue = (T)serializer.FromStream(stream, typeof(T));
                            return resultValue;
                        }
                    }
                    else
                        throw ProcessAsError();
                }
                finally
                {
                    // This path has no using block for the response, so it is disposed here.
                    response?.Dispose();
                    ResponseMessage = null;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Fills Value on 200 and FailValue for any other status, reading the body through a
        /// serializer.
        /// </summary>
        private void PopulateResult<T, F>(HttpResponseMessage response, ResultValue<T, F> resultValue, Stream stream)
        {
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                resultValue.Value = (T)GetSerializer().FromStream(stream, typeof(T));
            }
            else
            {
                // A string failure value is always read with the Generic serializer, whatever the
                // Content-Type; other failure types use the same serializer choice as success.
                if (typeof(F) == typeof(string))
                    resultValue.FailValue = (F)Client.ContentProvider.Generic.FromStream(stream, typeof(F));
                else
                    resultValue.FailValue = (F)GetSerializer().FromStream(stream, typeof(F));
            }
        }

        public async Task<ResultValue<T,F>> SafeExecuteAsync<T, F>(CancellationToken cancellationToken)
        {
            using (var client = InternalPreCall())
            {
                using (var response = await client.SendAsync(RequestMessage, cancellationToken).ConfigureAwait(false))
                {
                    try
                    {
                        InternalReceiveResponse(response);
                        var resultValue = new ResultValue<T, F>();
                        // No status throws here; a 404 response, for example, yields StatusCode
                        // 404 with FailValue filled from the body.
                        resultValue.StatusCode = (int)response.StatusCode;
                        if (response.Content != null)
                        {
                            var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                            PopulateResult(response, resultValue, stream);
                        }

                        // With no content, Value and FailValue keep their defaults and only
                        // StatusCode tells the outcome.
                        return resultValue;
                    }
                    finally
                    {
                        ResponseMessage = null;
                    }
                }
            }
        }

        public ResultValue<T, F> SafeExecute<T, F>(CancellationToken cancellationToken)
        {
            using (var client = InternalPreCall())
            {
                var response =
                    client.SendAsync(RequestMessage, cancellationToken)
                        .ContinueWith(x => x.Result)
                        .Result;
                try
                {
                    InternalReceiveResponse(response);
                    var resultValue = new ResultValue<T, F>();
                    resultValue.StatusCode = (int)response.StatusCode;
                    if (response.Content != null)
                    {
                        // Blocks until the response body stream is available.
                        var stream = response.Content.ReadAsStreamAsync().Result;
                        PopulateResult(response, resultValue, stream);
                    }

                    return resultValue;
                }
                finally
                {
                    response?.Dispose();
                    ResponseMessage = null;
                }
            }
        }
    }
}
