/*
 * Starting point for building REST calls. Post, Put and Get each go through Send, which creates an
 * HttpApiRequest bound to this client and the method name, attaches the before-call inspector if
 * one is set, and sets the resource path. BaseUrl, Authentication and ContentProvider stay on the
 * client for requests to read, and ContentProvider defaults to the built-in media-type lookup.
 */
using System;
using System.Net.Http;
using ApiClient.Content;

namespace ApiClient.Clients
{
    public class HttpRestApiClient : IRestApiClient
    {
        public string BaseUrl { get; set; }
        public IAuthentication Authentication { get; set; }
        public IApiContentProvider ContentProvider { get; set; } = new BasicApiContentProvider();
        protected IApiRequest Send(string method, string resource)
        {
            var request = new HttpApiRequest(this, method);
            // The inspector is handed over when the request is created, so a later call to
            // SetBeforeCallInspector does not reach requests already built.
            if (inspector != null)
                request.SetBeforeCallInspector(inspector);
            request.SetResource(resource);
            return request;
        }

        /// <summary>
        /// Stays null until SetBeforeCallInspector is called, and null means requests get no
        /// inspector.
        /// </summary>
        private Action<ApiClientCallInformation> inspector;
        public virtual IApiRequest Post(string resource) => Send("post", resource);
        public virtual IApiRequest Put(string resource) => Send("put", resource);
        public virtual IApiRequest Get(string resource) => Send("get", resource);
        public void SetBeforeCallInspector(Action<ApiClientCallInformation> inspector)
        {
            this.inspector = inspector;
        }
    }
}
