using System;

namespace DataObjects
{
    /// <summary>
    /// An error reported to the user: the exception and the message to show for it.
    /// </summary>
    public class ErrorHelper
    {
        private Exception _exception;
        private string _message;
        public Exception Exception { get { return _exception; } }
        public string Message { get { return _message; } }

        public ErrorHelper(Exception ex)
            : this(ex, ex.Message)
        {
        }

        public ErrorHelper(Exception ex, string message)
        {
            _exception = ex;
            _message = message;
        }
    }
}
