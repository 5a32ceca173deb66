/*
 * Interop types for Windows service configuration: the info-level codes used with
 * ChangeServiceConfig2 and QueryServiceConfig2, and the SERVICE_FAILURE_ACTIONS and SC_ACTION
 * layouts they exchange.
 */
using System;
using System.ServiceProcess;
using System.Runtime.InteropServices;


namespace GalreNex
{
    internal enum ServiceConfig2InfoLevels
    {
        SERVICE_CONFIG_DESCRIPTION               = (1),      // serviceconfig2.lpDescription
        SERVICE_CONFIG_FAILURE_ACTIONS           = (2),      // serviceconfig2.lpFailureActions
        SERVICE_CONFIG_DELAYED_AUTO_START_INFO   = (3),
        SERVICE_CONFIG_FAILURE_ACTIONS_FLAG      = (4),
        SERVICE_CONFIG_SERVICE_SID_INFO          = (5),
        SERVICE_CONFIG_REQUIRED_PRIVILEGES_INFO  = (6),
        SERVICE_CONFIG_PRESHUTDOWN_INFO          = (7)
    }
    /// <summary>
    /// lpsaActions points to an unmanaged array of cActions SC_ACTION entries, which the caller
    /// must allocate and keep alive for the call, since the struct holds only the pointer.
    /// </summary>
    internal struct SERVICE_FAILURE_ACTIONS 
    {
        public int dwResetPeriod;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string lpRebootMsg;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string lpCommand;
        public int cActions;
        public IntPtr lpsaActions;
    }
    internal enum SC_ACTION_TYPE
    {
        SC_ACTION_NONE = 0x00000000,
        SC_ACTION_RESTART = 0x00000001,
        SC_ACTION_REBOOT = 0x00000002,
        SC_ACTION_RUN_COMMAND = 0x00000003
    }
    internal struct SC_ACTION
    {
        public SC_ACTION_TYPE Type;
        /// <summary>
        /// The number of milliseconds to wait before the action runs.
        /// </summary>
        public int Delay;
    }

}
