using System;

namespace CommonTraceLog
{
    /// <summary>
    /// Receives the exceptions traced through GeneralLog.TraceError once it is registered in
    /// GeneralLog.ErrorNotification.
    /// </summary>
    public abstract class ErrorNotificationBase
    {
        public abstract void NotifyError(Exception ex);
    }
}
