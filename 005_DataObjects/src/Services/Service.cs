/*
 * Managed layouts of the Win32 service failure-action structures and the ChangeServiceConfig2 info
 * levels, declared internal for native service configuration calls. Sequential layout keeps the
 * fields in native order.
 */
using System;
using System.Runtime.InteropServices;

namespace DataObjects.Services
{
    #region structs

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    struct SERVICE_FAILURE_ACTIONS
    {
        public Int32 dwResetPeriod;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string lpRebootMsg;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string lpCommand;
        public Int32 cActions;
        /// <summary>
        /// Points to an unmanaged array of SC_ACTION entries; cActions gives its length.
        /// </summary>
        public IntPtr lpsaActions;
    }
    [StructLayout(LayoutKind.Sequential)]
    struct SC_ACTION
    {
        public SC_ACTION_TYPE Type;
        public Int32 Delay;
    }
    #endregion

    #region Enums
    /// <summary>
    /// Info level values that select which structure ChangeServiceConfig2 reads.
    /// </summary>
    enum ServiceConfig2InfoLevels 
    {
        SERVICE_CONFIG_DESCRIPTION = 0x00000001,
        SERVICE_CONFIG_FAILURE_ACTIONS = 0x00000002,
        SERVICE_CONFIG_DELAYED_AUTO_START_INFO = 0x00000003,
        SERVICE_CONFIG_FAILURE_ACTIONS_FLAG = 0x00000004,
        SERVICE_CONFIG_SERVICE_SID_INFO = 0x00000005,
        SERVICE_CONFIG_REQUIRED_PRIVILEGES_INFO = 0x00000006,
        SERVICE_CONFIG_PRESHUTDOWN_INFO = 0x00000007
    }

    enum SC_ACTION_TYPE
    {
        SC_ACTION_NONE = 0,
        SC_ACTION_RESTART = 1,
        SC_ACTION_REBOOT = 2,
        SC_ACTION_RUN_COMMAND = 3,
    } 
    #endregion
}
