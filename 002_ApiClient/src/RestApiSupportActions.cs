/*
 * Extension shortcuts over IRestApiClient. Each builds a request, attaches the client's JSON
 * serializer to the body where there is one and to the expected response, and executes it
 * synchronously, asynchronously, or in a Safe form that returns a ResultValue with the status
 * code. The Get helpers send no body.
 */
using System;
    using System.Threading;
    using System.Threading.Tasks;
    using ApiClient.Content;

    namespace ApiClient
    {
        public static class RestApiSupportActions
        {
            /// <summary>
            /// Casts the untyped result; for a value-type T, a null result throws
            /// NullReferenceException on unboxing.
            /// </summary>
            public static T FromContent<T>(this IApiContentSerializer contentSerializer, object content) => (T)contentSerializer.FromContent(content, typeof(T));
            /// <summary>
            /// Collapses a result whose success and failure types match: it takes Value unless that
            /// is null, and FailValue otherwise. For example, status 400 with Value null and
            /// FailValue "bad" gives Value "bad". For a non-nullable value type T, Value is never
            /// null, so FailValue is never taken.
            /// </summary>
            public static ResultValue<T> Map<T>(this ResultValue<T, T> value) =>
                new ResultValue<T>
                {
                    StatusCode = value.StatusCode,
                    Value = value.Value != null ? value.Value : value.FailValue
                };
            public static async Task<T> PostAsync<T>(this IRestApiClient client, String resource, object body, CancellationToken cancellationToken)
            {
                return await client.Post(resource).SetBody(body, client.ContentProvider.Json).SetExpected(client.ContentProvider.Json, false).ExecuteAsync<T>(cancellationToken);
            }

            public static T Post<T>(this IRestApiClient client, String resource, object body, CancellationToken cancellationToken) => client.Post(resource).SetBody(body, client.ContentProvider.Json).SetExpected(client.ContentProvider.Json, false).Execute<T>(cancellationToken);
            public static async Task<ResultValue<T, F>> SafePostAsync<T, F>(this IRestApiClient client, String resource, object body, CancellationToken cancellationToken)
            {
                return await client.Post(resource).SetBody(body, client.ContentProvider.Json).SetExpected(client.ContentProvider.Json, false).SafeExecuteAsync<T, F>(cancellationToken);
            }
            public static async Task<ResultValue<T>> SafePostAsync<T>(this IRestApiClient client, String resource, object body, CancellationToken cancellationToken)
            {
                // Runs the two-type form with T for both types, then merges any failure value into
                // Value through Map.
                var result = await client.SafePostAsync<T, T>(resource, body, cancellationToken); return result.Map();
            }

            public static async Task<T> PutAsync<T>(this IRestApiClient client, String resource, object body, CancellationToken cancellationToken)
            {
                return await client.Put(resource).SetBody(body, client.ContentProvider.Json).SetExpected(client.ContentProvider.Json, false).ExecuteAsync<T>(cancellationToken);
            }
            public static T Put<T>(this IRestApiClient client, String resource, object body, CancellationToken cancellationToken) => client.Put(resource).SetBody(body, client.ContentProvider.Json).SetExpected(client.ContentProvider.Json, false).Execute<T>(cancellationToken);

            public static async Task<T> GetAsync<T>(this IRestApiClient client, String resource, CancellationToken cancellationToken)
            {
                return await client.Get(resource).SetExpected(client.ContentProvider.Json, false).ExecuteAsync<T>(cancellationToken);
            }
            public static T Get<T>(this IRestApiClient client, String resource, CancellationToken cancellationToken) => client.Get(resource).SetExpected(client.ContentProvider.Json, false).Execute<T>(cancellationToken);
        }
    }
