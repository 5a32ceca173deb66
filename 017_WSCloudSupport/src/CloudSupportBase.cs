/*
 * Maps System.Diagnostics trace levels onto GeneralLog's three writers through one shared
 * instance, so callers trace by level without picking a writer.
 */
using System;
using System.Diagnostics;
using CommonTraceLog;

namespace WSCloudSupport
{
    /// <summary>
    /// The trace of the kiosk service calls, written through GeneralLog. Errors are only written
    /// here; Service.SendMessage is what reports them.
    /// </summary>
    public class CloudSupportBase
    {
        private static readonly CloudSupportBase _myTrace = new CloudSupportBase();

        public static CloudSupportBase MyTrace
        {
            get { return _myTrace; }
        }

        public void ExtendedWrite(TraceLevel level, string message)
        {
            // Warning shares the error writer with Error, Info has its own, and Verbose, Off or
            // any other value falls to the verbose writer.
            switch (level)
            {
                case TraceLevel.Error:
                case TraceLevel.Warning:
                    GeneralLog.TraceError(message);
                    break;
                case TraceLevel.Info:
                    GeneralLog.TraceInfo(message);
                    break;
                default:
                    GeneralLog.TraceVerbose(message);
                    break;
            }
        }

        public void ExtendedWrite(TraceLevel level, Exception exception)
        {
            // A null exception is written as an empty message; otherwise ToString gives its type,
            // message and stack trace.
            ExtendedWrite(level, exception == null ? string.Empty : exception.ToString());
        }
    }
}
