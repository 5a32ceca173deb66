/*
 * Carries a request's target URL and its header name/values pairs, both set once in the
 * constructor, for the before-call inspector callback that HttpRestApiClient installs on each
 * request.
 */
using System;
using System.Collections.Generic;

namespace ApiClient
{
    public class ApiClientCallInformation
    {
        public ApiClientCallInformation(Uri url, IEnumerable<KeyValuePair<string, IEnumerable<string>>> headers)
        {
            Url = url;
            Headers = headers;
        }

        public Uri Url { get; }
        public IEnumerable<KeyValuePair<string, IEnumerable<string>>> Headers { get; }
    }
}
