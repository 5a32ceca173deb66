/*
 * Defines five exception types for database, PMS communication, export process, channel
 * communication and channel response failures, so callers can catch each category separately. Each
 * only forwards its message and optional inner exception to System.Exception and adds no state.
 */
namespace ExternalChannel.CHNExceptions {
    using System;

    /// <summary>
    /// The only constructor takes both a message and an inner exception, so this type is always
    /// raised while wrapping another error.
    /// </summary>
    public class DatabaseException : Exception {
        public DatabaseException(string message, Exception innerException) : base(message, innerException) {
        }
    }

    public class PMSCommunicationException : Exception {
        public PMSCommunicationException(string message, Exception innerException) : base(message, innerException) {
        }

        public PMSCommunicationException(string message) : base(message) {
        }
    }

    public class ExportProcessException : Exception {
        public ExportProcessException(string message, Exception innerException) : base(message, innerException) {
        }

        /// <summary>
        /// The message passed on is an empty string, so any detail must come from the wrapped
        /// exception.
        /// </summary>
        public ExportProcessException(Exception innerException) : base(string.Empty, innerException) {
        }

        public ExportProcessException(string message) : base(message) {
        }

        /// <summary>
        /// With no arguments, the message is left to Exception's default.
        /// </summary>
        public ExportProcessException() {
        }
    }

    public class ChannelCommunicationException : Exception {
        public ChannelCommunicationException(string message, Exception innerException) : base(message, innerException) {
        }

        public ChannelCommunicationException(string message) : base(message) {
        }
    }

    public class ChannelResponseException : Exception {
        public ChannelResponseException(string message, Exception innerException) : base(message, innerException) {
        }

        public ChannelResponseException(string message) : base(message) {
        }
    }
}
