/*
 * Exception for service failures that carries an integer Code, set by either constructor beside
 * the message and optional inner exception.
 */
using System;

namespace ExternalChannelsCommon
{
    public class ServicesException : Exception
    {
        public int Code { get; private set; }

        public ServicesException(int code, string message) : base(message)
        {
            Code = code;
        }

        public ServicesException(int code, string message, Exception inner) : base(message, inner)
        {
            Code = code;
        }
    }
}
