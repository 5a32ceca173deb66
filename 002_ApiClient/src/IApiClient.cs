/*
 * Declares the contracts behind the request pipeline. A client supplies a base URL, a set of
 * serializers and an optional authentication object to every request. A request is built through
 * chained setters and then run in one of four ways: throwing or result-returning, each as a
 * blocking or an async call. Serializers convert payloads to outgoing content, to query strings
 * and from response streams. Authentication gets one hook before a request is prepared and one
 * after its response arrives.
 */
using System;
using ApiClient.Content;

namespace ApiClient
{
    public interface IApiClient
    {
        string BaseUrl { get; set; }
        IApiContentProvider ContentProvider { get; set; }
        IAuthentication Authentication { get; set; }
    }

    public interface IApiContentProvider
    {
        IApiContentSerializer Json { get; set; }
        IApiContentSerializer FromUrlEncoded { get; set; }
        IApiContentSerializer Generic { get; set; }
        IApiContentSerializer Xml { get; set; }
        IApiContentSerializer Binary { get; set; }
        /// <summary>
        /// Picks a serializer from a response Content-Type media type such as "application/json".
        /// </summary>
        IApiContentSerializer GetSerializer(string mediaType);
    }

    public interface IApiContentSerializer
    {
        object AsContent(object payload);
        object FromContent(object content, Type type);
        object FromStream(System.IO.Stream stream, Type type);
        string AsString(object payload);

        string Mime { get; }
        bool TreatEnumsAsStrings { get; set; }
    }

    public interface IApiRequest
    {
        IApiRequest SetResource(string action);
        /// <summary>
        /// The body serializer is optional in the signature.
        /// </summary>
        IApiRequest SetBody(object body, IApiContentSerializer contentProvider= null);
        System.Collections.Generic.Dictionary<string, string> Parameters { get; }
        IApiRequest SetParameter(string key, string value);
        IApiRequest SetHost(string host);
        IApiRequest SetHeader(string key, string value);
        IApiRequest SetAuthentication(string scheme, string value);
        IApiRequest SetTimeout(double timeout);
        /// <summary>
        /// Without informHost, the expected serializer only controls how the response is read.
        /// </summary>
        IApiRequest SetExpected(IApiContentSerializer contentProvider, bool informHost = false);
        IApiRequest SetBeforeCallInspector(Action<ApiClientCallInformation> inspector);
        System.Threading.Tasks.Task<T> ExecuteAsync<T>(System.Threading.CancellationToken cancellationToken);
        T Execute<T>(System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<ResultValue<T, F>> SafeExecuteAsync<T, F>(System.Threading.CancellationToken cancellationToken);
        ResultValue<T, F> SafeExecute<T, F>(System.Threading.CancellationToken cancellationToken);
    }

    public interface IAuthentication
    {
        string UserName { get; set; }
        string Password { get; set; }

        string Token { get; set; }
        string TokenType { get; set; }

        /// <summary>
        /// Called before the request message is built, so it can still call SetAuthentication on
        /// the request.
        /// </summary>
        void PreProcess(IApiRequest request);
        void PostProcess(IApiRequest request);
    }

    public interface IRestApiClient: IApiClient
    {
        IApiRequest Post(string resource);
        IApiRequest Put(string resource);
        IApiRequest Get(string resource);
        void SetBeforeCallInspector(Action<ApiClientCallInformation> inspector);
    }
}
