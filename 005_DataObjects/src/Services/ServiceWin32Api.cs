/*
 * Binds advapi32's ChangeServiceConfig2 under the name ChangeServiceFailureActions and passes a
 * SERVICE_FAILURE_ACTIONS structure by reference for a service handle.
 */
using System;
using System.ServiceProcess;
using System.Runtime.InteropServices;

namespace DataObjects.Services
{    
    class ServiceWin32Api
    {
        public const int INFINITE = -1;
        /// <summary>
        /// SetLastError lets callers read Marshal.GetLastWin32Error after a false return.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2", SetLastError = true)]
        public static extern bool ChangeServiceFailureActions(
            IntPtr hService,
            ServiceConfig2InfoLevels dwInfoLevel,
            [MarshalAs(UnmanagedType.Struct)]
            ref SERVICE_FAILURE_ACTIONS lpInfo);
    }
}
