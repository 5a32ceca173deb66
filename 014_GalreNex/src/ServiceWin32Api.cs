/*
 * Binds advapi32's ChangeServiceConfig2 under a name for setting a service's failure actions;
 * SetLastError keeps the Win32 error readable after a false return.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace GalreNex
{
    internal class ServiceWin32Api
    {
        public const int INFINITE = -1;

        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2", SetLastError = true)]
        public static extern bool ChangeServiceFailureActions(IntPtr hService, 
            ServiceConfig2InfoLevels dwInfoLevel, [In, MarshalAs(UnmanagedType.Struct)] ref SERVICE_FAILURE_ACTIONS lpInfo);
    }
}
