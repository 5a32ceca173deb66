using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace CommonTraceLog
{
    /// <summary>
    /// Writes trace lines to the file named by the appSettings key "TraceLogFile" (a relative name
    /// is taken from the working folder, like the service's log file); without that key nothing is
    /// written. Each line carries
    /// the time, the level, the name of the current Tracing scope and its activity id.
    /// </summary>
    public static class GeneralLog
    {
        public const string TraceFileSetting = "TraceLogFile";

        private static readonly object _fileLock = new object();

        /// <summary>
        /// Receives every exception passed to TraceError; null when nothing is registered.
        /// </summary>
        public static ErrorNotificationBase ErrorNotification { get; set; }

        /// <summary>
        /// Opens a named scope that keeps the current activity id.
        /// </summary>
        public static IDisposable Tracing(string name)
        {
            return new TracingScope(name, Trace.CorrelationManager.ActivityId);
        }

        /// <summary>
        /// Opens a named scope whose lines carry the given activity id; the previous activity id
        /// comes back when the scope is disposed.
        /// </summary>
        public static IDisposable Tracing(string name, Guid activityId)
        {
            return new TracingScope(name, activityId);
        }

        public static void TraceVerbose(string message, params object[] args)
        {
            Write("Verbose", Format(message, args));
        }

        public static void TraceInfo(string message, params object[] args)
        {
            Write("Info", Format(message, args));
        }

        public static void TraceError(string message)
        {
            TraceError(message, null);
        }

        public static void TraceError(Exception ex)
        {
            TraceError(null, ex);
        }

        /// <summary>
        /// Writes the message and the exception, then hands the exception to ErrorNotification.
        /// A failure of the notification is traced and does not reach the caller.
        /// </summary>
        public static void TraceError(string message, Exception ex)
        {
            string text = message ?? string.Empty;
            if (ex != null)
                text = text + (text.Length > 0 ? " " : string.Empty) + ex;
            Write("Error", text);

            ErrorNotificationBase notification = ErrorNotification;
            if (ex != null && notification != null)
            {
                try
                {
                    notification.NotifyError(ex);
                }
                catch (Exception notifyEx)
                {
                    Write("Error", "Error notification failed: " + notifyEx);
                }
            }
        }

        /// <summary>
        /// Arguments are applied only when there are some, so a message holding braces (XML,
        /// JSON) can be traced as it is.
        /// </summary>
        private static string Format(string message, object[] args)
        {
            if (message == null)
                return string.Empty;
            if (args == null || args.Length == 0)
                return message;
            return string.Format(CultureInfo.InvariantCulture, message, args);
        }

        private static string _traceFile;
        private static bool _traceFileRead;

        /// <summary>
        /// Read once: under Mono, the first SOAP client proxy built in a domain with a config file
        /// of its own (as mono-service runs the service) turns ConfigurationManager back to the
        /// host program's config, where the setting is missing.
        /// </summary>
        private static string TraceFile()
        {
            if (!_traceFileRead)
            {
                string file = ConfigurationManager.AppSettings[TraceFileSetting];
                _traceFile = string.IsNullOrEmpty(file) ? null : Path.GetFullPath(file);
                _traceFileRead = true;
            }
            return _traceFile;
        }

        private static void Write(string level, string text)
        {
            string file = TraceFile();
            if (file == null)
                return;

            object operation = Trace.CorrelationManager.LogicalOperationStack.Count > 0
                ? Trace.CorrelationManager.LogicalOperationStack.Peek()
                : null;
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] [{2}] [{3}] {4}",
                DateTime.Now, level, operation, Trace.CorrelationManager.ActivityId, text);

            lock (_fileLock)
            {
                try
                {
                    File.AppendAllText(file, line + Environment.NewLine, Encoding.UTF8);
                }
                catch (IOException)
                {
                    // A trace that cannot be written is lost rather than failing the traced work.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private sealed class TracingScope : IDisposable
        {
            private readonly Guid _previousActivityId;
            private bool _disposed;

            public TracingScope(string name, Guid activityId)
            {
                _previousActivityId = Trace.CorrelationManager.ActivityId;
                Trace.CorrelationManager.ActivityId = activityId;
                Trace.CorrelationManager.StartLogicalOperation(name);
            }

            public void Dispose()
            {
                if (_disposed)
                    return;
                _disposed = true;
                Trace.CorrelationManager.StopLogicalOperation();
                Trace.CorrelationManager.ActivityId = _previousActivityId;
            }
        }
    }
}
