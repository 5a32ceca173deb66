namespace BririRo
{
    /// <summary>
    /// Raised by AppLog with each line it writes, date and time prefixes included.
    /// </summary>
    public delegate void EvNewLogLine(string logLine);
}
