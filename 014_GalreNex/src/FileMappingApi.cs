/*
 * Declares Win32 interop pieces used to create named shared memory: a binding that turns a
 * security identifier into text, and structs that mirror the native security attribute and
 * descriptor records. Sequential layout keeps the field order the same as the native definitions,
 * so reordering fields would break marshalling.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;

namespace GalreNex
{
    /// <summary>
    /// Api utiisée dans l'objet SharedMemory
    /// </summary>
    public static partial class FileMappingApi
    {
        /// <summary>
        /// 0x100000 is 1,048,576 bytes.
        /// </summary>
        public const uint OneMeg = 0x100000;

        /// <summary>
        /// SetLastError lets a caller read the Win32 error through Marshal.GetLastWin32Error when
        /// this returns false.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool ConvertSidToStringSid(IntPtr Sid,
            [MarshalAs(UnmanagedType.LPTStr)] out string StringSid);
        
        [StructLayout(LayoutKind.Sequential)]
        public struct SECURITY_ATTRIBUTES
        {
            public int nLength;
            public IntPtr lpSecurityDescriptor;
            public bool bInheritHandle;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SECURITY_DESCRIPTOR
        {
            public byte revision;
            public byte size;
            public short control;
            public IntPtr owner;
            public IntPtr group;
            public IntPtr sacl;
            public IntPtr dacl;
        }
    }
}
