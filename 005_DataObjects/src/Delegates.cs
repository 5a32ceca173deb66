/*
 * Callback types for log updates and for wrapping exceptions as helpers.
 */
using System;
using Microsoft.Win32;

namespace DataObjects
{
    public delegate void EvNewLogLine(string logLine);
    public delegate void EvClearLog();
    public delegate ErrorHelper HelperDelegate(Exception ex);
}
