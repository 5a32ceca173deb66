namespace BririRo
{
    /// <summary>
    /// Raised by AppLog.ClearLog after the log file has been emptied.
    /// </summary>
    public delegate void EvClearLog();
}
