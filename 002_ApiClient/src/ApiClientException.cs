/*
 * Exception types for failed API calls. The base type keeps the request URL and the response body
 * alongside the message, and the two subclasses supply a default message when none is given.
 */
using System;

namespace ApiClient
{
    public class ApiClientException : Exception
    {
        public ApiClientException(string message, string url, string content, Exception inner = null) : base(message, inner)
        {
            Url = url;
            Content = content;
        }

        public string Url { get; set; }
        public string Content { get; set; }

        public override string ToString()
        {
            // Puts the URL and the response body ahead of the standard exception text, so a log
            // shows which call failed and what came back before the stack trace.
            return $"url: {Url}\n{Content}\n\r\n\r{base.ToString()}";
        }
    }

    public class ApiClientNotFoundException : ApiClientException
    {
        /// <summary>
        /// Only a null message becomes "Resource not found"; an empty string is kept as it is.
        /// </summary>
        public ApiClientNotFoundException(string message, string url, string content, Exception inner = null) : base(message ?? "Resource not found", url, content, inner)
        {
        }
    }

    public class ApiClientUnauthorizedException : ApiClientException
    {
        public ApiClientUnauthorizedException(string message, string url, string content, Exception inner = null) : base(message ?? "Unauthorized", url, content, inner)
        {
        }
    }
}
